using UnityEngine;

/// <summary>
/// Succeeds after the timer counts down while active.
/// </summary>
public class ObjectiveWaitForTime : Objective
{
    [SerializeField] float timer = 15;  //timer in seconds
    private string objname;
    string status;
    private bool isTimerRunning;

    // Start is called before the first frame update
    void Start()
    {
        objname = "Wait for time";
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;

        if (!isTimerRunning && !fail && !success)
            isTimerRunning = true;

        // Display format: whole seconds above 10, two decimals at or below.
        if (timer > 10)
            status = "\n\t" + timer.ToString("0");
        else
            status = "\n\t" + timer.ToString("0.00");

        ObjectiveName = objname + status;

        // At 0, or once stopped, success is set. The 15 s default ends after 15 s of scaled time.
        if (timer > 0 && isTimerRunning == true)
            timer -= Time.deltaTime;
        else
        {
            timer = 0;
            success = true;
            isTimerRunning = false;
        }
    }
}
