/*
 * Runs in the editor as well as in play, and on each enable gives every Shadow on this object's
 * active Text components shadowColor. GetComponent<Shadow> also finds an Outline, since Outline
 * derives from Shadow.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextShadowChanger : MonoBehaviour
{
    public Text[] texts;
    public Color shadowColor = new Color32(38, 28, 21, 255);

    void OnEnable()
    {
        texts = transform.GetComponentsInChildren<Text>();
        SetShadow();
    }

    private void SetShadow()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            Shadow shadow = texts[i].GetComponent<Shadow>();
            if (shadow != null)
                shadow.effectColor = shadowColor;
        }
    }
}
