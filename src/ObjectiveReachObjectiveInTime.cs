using UnityEngine;

/// <summary>
/// Player must reach the trigger before the countdown ends, or the objective fails.
/// </summary>
public class ObjectiveReachObjectiveInTime : Objective
{
    [SerializeField] bool toggleVisibleOnTrigger = true;    //used to toggle whether the objective disappears when triggered or not
    [SerializeField] float timer = 15;  //timer in seconds
    private string objname;
    string status;
    private bool isTimerRunning;

    // Start is called before the first frame update
    void Start()
    {
        objname = "Reach Objective";
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;

        if (!isTimerRunning && !fail && !success)
            isTimerRunning = true;

        // Above 10 seconds shows whole seconds, for example "14"; below that shows two decimals,
        // such as "9.37".
        if (timer > 10)
            status = "\n\t" + timer.ToString("0");
        else
            status = "\n\t" + timer.ToString("0.00");

        ObjectiveName = objname + status;

        // A timer stopped by success is left as it is.
        if (timer > 0 && isTimerRunning == true)
            timer -= Time.deltaTime;
        else if (!success)
        {
            timer = 0;
            fail = true;
            isTimerRunning = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering after failure does nothing.
        if (other.CompareTag("Player") && !fail)
        {
            success = true;
            isTimerRunning = false;

            if (toggleVisibleOnTrigger)
            {
                MeshRenderer renderer;
                if (gameObject.TryGetComponent<MeshRenderer>(out renderer))
                    renderer.enabled = false;

                BoxCollider boxCol;
                if (gameObject.TryGetComponent<BoxCollider>(out boxCol))
                    boxCol.enabled = false;

                MeshCollider meshCol;
                if (gameObject.TryGetComponent<MeshCollider>(out meshCol))
                    meshCol.enabled = false;
            }
        }
    }
}
