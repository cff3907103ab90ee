/*
 * Runs in the editor as well as in play. On each enable it collects the Text components on this
 * object and its active children, then restyles their Outline components. Outlines on objects
 * named "TitleTex" get the title colour, all others get outlineColor, and every restyled outline
 * gets outLineDist.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextColorChanger : MonoBehaviour
{
    public Text[] texts;
    public Color outlineColor = new Color32(38, 28, 21, 255);
    public Vector2 outLineDist = new Vector2(2f, -2f);
    public Vector2 shadowDist = new Vector2(2f, -4f);
    public Color titleoutlineColor = new Color32(82, 52, 39, 255);
    public Color shadowColor = new Color32(38, 28, 21, 255);

    void OnEnable()
    {
        // Inactive children are not collected, so their outlines keep their settings until a later
        // enable picks them up.
        texts = transform.GetComponentsInChildren<Text>();
        SetColor();
    }

    private void SetColor()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            Outline outline = texts[i].GetComponent<Outline>();
            // Texts without an Outline component are skipped.
            if (outline != null)
            {
                if (outline.gameObject.name == "TitleTex")
                    outline.effectColor = titleoutlineColor;
                else
                    outline.effectColor = outlineColor;

                outline.effectDistance = outLineDist;
            }
        }
    }
}
