/*
 * Copies the mouse's screen position into a public field every frame.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ReportMousePosition : MonoBehaviour
{
    public Vector2 mousePosition;
    void Update()
    {
        mousePosition = Mouse.current.position.ReadValue();
    }
}
