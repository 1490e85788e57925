/*
 * Shows armour as two sliders: the value slider jumps to the new fraction, while the damage slider
 * holds the old one for a second and then slides down to match, restarting if another hit arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApBar : MonoBehaviour
{
    [SerializeField] Slider apValueSlider;
    [SerializeField] Slider apDamageSlider;

    private float prevValue = 1;
    private float currValue = 1;
    private bool isRunning = false;
    private float duration = 1f;
    private Coroutine damageRoutine;

    public void SetAP(float ap)
    {
        apValueSlider.value = ap;
        apDamageSlider.value = ap;
    }
    public void SetAP(float ap, float damage)
    {
        // Taken from the value slider, so a second hit arriving mid-slide restarts the trail from
        // the first hit's result rather than from where the trail currently is.
        prevValue = apValueSlider.value;
        currValue = ap;

        apValueSlider.value = ap;
        apDamageSlider.value = prevValue;

        if (isRunning == true)
        {
            if (damageRoutine != null) StopCoroutine(damageRoutine);
            isRunning = false;
        }
        damageRoutine = StartCoroutine(DecreaseDamageSliderValue());
    }

    IEnumerator DecreaseDamageSliderValue()
    {
        isRunning = true;
        yield return new WaitForSeconds(1);
        float timeElapsed = 0f;

        while (timeElapsed < duration)
        {
            // With duration 1, sliding from 0.8 to 0.6 shows 0.7 half a second into the slide.
            apDamageSlider.value = Mathf.Lerp(prevValue, currValue, timeElapsed / duration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }
        apDamageSlider.value = currValue;
        isRunning = false;
    }
}
