// Stand-in for the engine's packages that the scripts call: UI (sliders, images), AI (navigation
// agents and obstacles), the Input System, TextMeshPro and FMOD. Nothing is drawn and no sound is
// played.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField] private float m_Value;

        /// <summary>
        /// Kept within 0 to 1.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0, 1); } }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Moves its object straight toward the destination at speed, turning toward it at angularSpeed
    /// degrees a second.
    /// </summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        private Vector3 destination;
        private bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        private void Update()
        {
            if (!hasPath) return;
            Quaternion toward = Quaternion.LookRotation(destination - transform.position);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, toward, angularSpeed * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Hands the host's actions to the scripts on its object as "On" + the action's name.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        public string currentActionMap { get; private set; }

        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = mapNameOrId;

        /// <summary>
        /// Sends an action with its value (a Vector2, or 1 for a press and 0 for a release) to
        /// every behaviour of this object.
        /// </summary>
        public void Send(string actionName, object value) => Engine.SendToObject(gameObject, "On" + actionName, new InputValue(value));
    }

    public class InputValue
    {
        private readonly object value;

        internal InputValue(object value)
        {
            this.value = value;
        }

        public T Get<T>() => (T)value;
        public bool isPressed => value is float amount && amount >= 0.5f;
    }

    public class InputActionReference : Object
    {
        public InputAction action = new InputAction();
    }

    public class InputAction
    {
        private readonly List<InputBinding> bindingList = new List<InputBinding>();

        public IReadOnlyList<InputBinding> bindings => bindingList;

        public void ApplyBindingOverride(int bindingIndex, InputBinding binding)
        {
            InputBinding overridden = bindingList[bindingIndex];
            overridden.overridePath = binding.overridePath;
            bindingList[bindingIndex] = overridden;
        }
    }

    public struct InputBinding
    {
        public string overridePath;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// The pointer's position, the same one that Input.mousePosition reads.
    /// </summary>
    public class Vector2Control
    {
        public Vector2 ReadValue() => Input.mousePosition;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace FMODUnity
{
    using UnityEngine;

    [System.Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        /// <summary>
        /// Plays nothing: there is no sound device.
        /// </summary>
        public static void PlayOneShotAttached(EventReference eventReference, GameObject gameObject)
        {
        }
    }
}
