/*
 * Springs an NGUI slider back to a rest value when the user releases it, easing from the released
 * value over vSpringDelay seconds.
 */
using UnityEngine;
using System.Collections;



public class SliderSpring : MonoBehaviour 
{
//--- Variables ---
    public UISlider vUISlider;

    public float vDefaultValue;
    public float vSpringDelay = 0.333f;

//--- Unity Methods ---
    private void Start()
    {
        if (vUISlider == null)
        {
            vUISlider = GetComponent<UISlider>();
            if (vUISlider == null)
            {
                Debug.LogError("can't find UISlider - " + this);
            }
        }
        // The rest value is the slider's value at Start, replacing whatever was set in the
        // inspector.
        vDefaultValue = vUISlider.value;
    }
    
//--- Methods ---
    public void OnPress(bool pIsDown)
    {
        if (pIsDown == false && enabled == true)
        {
            StartCoroutine(_UpdateSpring());
        }
    }

//--- Coroutines ---
    private IEnumerator _UpdateSpring()
    {
        float lSpringTimer = Time.deltaTime;
        float lStartValue = vUISlider.value;

        while (lSpringTimer < vSpringDelay)
        {
            float lXFactor = lSpringTimer / vSpringDelay;
            float lXMinusOne = lXFactor - 1.0f;
            // Ease-out curve 1-(x-1)^2 gives 0.75 at half the delay. A slider released at 1 with
            // rest value 0 is therefore already at 0.25.
            float lYFactor = -lXMinusOne * lXMinusOne + 1.0f;

            vUISlider.value = Mathf.Lerp(lStartValue, vDefaultValue, lYFactor);
            lSpringTimer += Time.deltaTime;

            yield return null;
        }
    }
}
