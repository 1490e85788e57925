/*
 * Replaces the first binding of the referenced input action with a keyboard path through a binding
 * override.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class BasicRebinding : MonoBehaviour
{
    public InputActionReference triggerAction;


    void ChangeBinding()
    {
        var trigBinding = triggerAction.action.bindings[0];
        trigBinding.overridePath = "<Keyboard>/#(g)";
        triggerAction.action.ApplyBindingOverride(0, trigBinding);
    }
}
