/*
 * Fills a slider from 0 to 1 over a given number of seconds after SetBoost, then stops until the
 * next call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostBar : MonoBehaviour
{
    public Slider slider;

    private float timerTime = 1f;
    private float timer;
    private bool stopTimer;
    private bool activated = false;

    public void SetBoost(float time)
    {
        // Zero is ignored so the fill never divides by it.
        if (time == 0) { return; }
        slider.value = 0;
        timer = 0;
        timerTime = time;
        stopTimer = false;
        activated = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (stopTimer == false && activated == true)
        {
            timer += Time.deltaTime;
            // With time 3, the slider reads 0.5 after 1.5 seconds.
            slider.value = timer / timerTime;

            if (timer >= timerTime)
            {
                stopTimer = true;
                activated = false;
                timer = 0;
            }
        }
    }
}
