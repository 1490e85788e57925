/*
 * Each frame moves the camera toward the target position plus a fixed offset, easing in rather
 * than snapping.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField] Transform target;

    [SerializeField] Vector3 targetOffset;
    [SerializeField] float movementSpeed;

    public Transform Target { get { return target; } }

    private void Update()
    {
        MoveCamera();
    }

    private void MoveCamera()
    {
        // Lerp clamps its factor to 1, so speed 10 at a 0.1 s frame lands exactly on the goal.
        transform.position = Vector3.Lerp(transform.position, target.position + targetOffset, movementSpeed * Time.deltaTime);
    }
}
