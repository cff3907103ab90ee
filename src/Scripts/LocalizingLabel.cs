/*
 * Fills an NGUI UILabel with localized text and picks its font. Each label remembers its inspector
 * font at Awake. UpdateLabel, called from Start in play mode, turns left alignment to right when
 * the table is right-aligned and this label opts in. It then applies the shared forced font if the
 * table asks for it and one is set, otherwise restores the remembered font, and finally looks up
 * the text by key. Fonts set through SetLocalizingFont are static, shared by every label.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LocalizingLabel : MonoBehaviour {
    public UILabel vLabel;
    public string vLocalizingKey;
    public bool vIsLanguageAlignment = false;

    public UnityEngine.Font aLocalFont { get; private set; }                                // vLabel 의 Default Font
    public static UnityEngine.Font aDefaultFont { get; private set; }                       // 강제 사용 Font
    public static UnityEngine.Font aRecommendedFont { get; private set; }                   // Language 별 추천 Font

    void Awake() {
        if (vLabel == null) {
            vLabel = gameObject.GetComponent<UILabel>();
            if (vLabel == null)
                Debug.LogError("can't find UILabel - " + ObjectUtil.GetObjectPathName(transform));
        }
        else if (vLabel.gameObject != gameObject) {
            Debug.LogError("(vLabel.gameObject != gameObject) - " + ObjectUtil.GetObjectPathName(transform));
        }

        aLocalFont = vLabel.trueTypeFont;
    }

    void Start () {
        // ExecuteInEditMode also runs Start in the editor; this guard keeps edit mode from
        // overwriting the label's text and font.
        if (Application.isPlaying)
            UpdateLabel();
    }

    public void UpdateLabel() {
        if (LocalizingTable.get.aIsRightAlignment && vIsLanguageAlignment) {                // Language 가 아라비아 언어일 때만 허용
            if (vLabel.alignment == NGUIText.Alignment.Left)                                // Left Align 만 허용
                vLabel.alignment = NGUIText.Alignment.Right;
        }

        // Refills the remembered font if the label had none at Awake, so a font set later becomes
        // the one restored.
        if (aLocalFont == null)
            aLocalFont = vLabel.trueTypeFont;

        if (LocalizingTable.get.aIsForceDefaultFont && aDefaultFont != null)                // 강제 Target Font Override
            vLabel.trueTypeFont = aDefaultFont;
        else                                                                                // Inspector Font Override
            vLabel.trueTypeFont = aLocalFont;

        if (string.IsNullOrEmpty(vLocalizingKey))
            Debug.LogError("vLocalizingKey is empty - " + ObjectUtil.GetObjectPathName(transform));
        else
            vLabel.text = LocalizingTable.get.GetLocalizingText(vLocalizingKey);            // Replace Text
    }

    /// <summary>
    /// Only stores the fonts; labels already updated keep their current font until UpdateLabel or
    /// UpdateLocalizingFont runs again.
    /// </summary>
    public static void SetLocalizingFont(UnityEngine.Font pDefaultFont, UnityEngine.Font pRecommendedFont) {
        aDefaultFont = pDefaultFont;
        aRecommendedFont = pRecommendedFont;
    }

    /// <summary>
    /// Unlike UpdateLabel, the fallback is the recommended font rather than the label's own, so the
    /// label gets whatever SetLocalizingFont stored there, null included.
    /// </summary>
    public static void UpdateLocalizingFont(UILabel pLabel) {
        if (LocalizingTable.get.aIsForceDefaultFont && aDefaultFont != null)                // 강제 Target Font Override
            pLabel.trueTypeFont = aDefaultFont;
        else                                                                                // Language 별 추천 Font Override
            pLabel.trueTypeFont = aRecommendedFont;
    }
}
