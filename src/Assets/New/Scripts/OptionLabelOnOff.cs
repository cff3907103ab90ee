/*
 * Each time this object is enabled, shows the target label and refreshes its localized text when
 * GameManager.main.aIsAirplaneModeOn is true or vHttpNetwork.aIsConnected is false, and hides the
 * label otherwise.
 */
using UnityEngine;

public class OptionLabelOnOff : MonoBehaviour
{
    public GameObject targetLabel;
    private LocalizingText localText;

    void Awake()
    {
        localText = targetLabel.GetComponent<LocalizingText>();
    }

    void OnEnable()
    {
        if (GameManager.main.aIsAirplaneModeOn || !GameManager.main.vHttpNetwork.aIsConnected)
        {
            targetLabel.SetActive(true);
            localText.UpdateText();
        }
        else
        {
            targetLabel.SetActive(false);
        }
    }
}
