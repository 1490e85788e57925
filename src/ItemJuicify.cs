/*
 * Makes an object spin about its vertical axis and bob above the position it had at Start.
 */
using UnityEngine;

public class ItemJuicify : MonoBehaviour
{
    [SerializeField] private float degreesPerSecond = 45;
    [SerializeField] private float bobsPerSecond = 2;
    [SerializeField] private float bobHeight = 1.0f;
    private Vector3 initPosition;

    private void Start()
    {
        initPosition = transform.position;
    }

    private void Update()
    {
        // PingPong climbs 0 to 1 and back, so at 2 bobs per second each rise takes half a second.
        float bobbingHeight = Mathf.PingPong(Time.time * bobsPerSecond, 1) * bobHeight;
        gameObject.transform.position = new Vector3(initPosition.x, initPosition.y + bobbingHeight, initPosition.z);
        gameObject.transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
    }
}
