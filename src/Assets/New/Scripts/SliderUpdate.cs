/*
 * Shows the Slider's value as a rounded percentage, e.g. 0.456 becomes "46%".
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderUpdate : MonoBehaviour
{
    public Text progress;
    private Slider slider;

    void Awake()
    {
        slider = GetComponent<Slider>();
    }

    public void SetProgress()
    {
        int percent = Mathf.RoundToInt(slider.value * 100f);
        progress.text = percent.ToString() + "%";
    }
}
