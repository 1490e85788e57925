/*
 * Holds enter and exit events; its trigger handler has an empty body.
 */
using UnityEngine;
using UnityEngine.Events;


public class TriggerVolume : MonoBehaviour
{
    UnityEvent onEnter;
    UnityEvent onExit;

    private void OnTriggerEnter(Collider other)
    {
        
    }
}
