/*
 * Each frame, reads the Scrollbar's value and slides transArea vertically inside maskArea to
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderRectTransform : MonoBehaviour
{
    public RectTransform maskArea;
    public RectTransform transArea;

    private Scrollbar targetSlider;
    private float value;

    void Start()
    {
        targetSlider = GetComponent<Scrollbar>();
    }

    void Update()
    {
        value = targetSlider.value;
        transformPos();
    }

    public void transformPos()
    {
        // The childCount factors cancel, so posY is (content height − mask height) × (1 − value);
        // with heights 1000 and 400, value 1 gives 0 and value 0 gives 600.
        float posY = (transArea.rect.height - maskArea.rect.height) / transArea.childCount * ((1f - value) * transArea.childCount);
        transArea.localPosition = new Vector2(transArea.localPosition.x, posY);
    }
}
