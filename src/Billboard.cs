/*
 * Turns the object each late frame to face along the camera's view direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [SerializeField] Transform cam;

    private void LateUpdate()
    {
        transform.LookAt(transform.position + cam.forward);
    }
}
