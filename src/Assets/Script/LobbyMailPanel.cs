/*
 * Holds one mail entry's text fields and its sub-button, and Awake logs an error for each of two
 * unset text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyMailPanel : MonoBehaviour {

    public Text goldAmountText;
    public Text senderText;

    public Text mailInfoText;

    public LobbyButtonSprite subButton;

    void Awake()
    {
        if (goldAmountText == null)
        {
            Debug.LogError("goldAmountText is empty - " + this);
        }

        if (mailInfoText == null)
        {
            Debug.LogError("cashPriceText is empty - " + this);
        }

        
    }

    public void UpdateItem(LobbyManager pLobbyManager, JumpShopItemSpec pItemSpec)
    {
      

    }
}
