/*
 * Each StartTimer call waits the serialized number of seconds and then invokes the configured
 * UnityEvent, so repeated calls fire it repeatedly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EventAfterTime : MonoBehaviour
{
    [SerializeField] private float timer = 5f;
    [SerializeField] private UnityEvent runOnTimerEnd;

    public void StartTimer()
    {
        StartCoroutine(RunEventAfterTimer());
    }

    void Update()
    {

    }

    private IEnumerator RunEventAfterTimer()
    {
        yield return new WaitForSeconds(timer);
        runOnTimerEnd.Invoke();
    }
}
