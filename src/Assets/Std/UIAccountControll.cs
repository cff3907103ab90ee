using UnityEngine;
using UnityEngine.UI;

// 계정 선택 (서버 데이터 / 기기 데이터)
public class UIAccountControll : MonoBehaviour {

    [System.Serializable]
    public class AccountInfo
    {
        public Text storeName;
        public Text name;
        public Text level;
        public Text maxHeight;
        public Text goldCount;
        public Text characterCount;
    }

    public AccountInfo accountInfoLocal;
    public AccountInfo accountInfoServer;

    public Image storeIcon;
    public Sprite gameCenterIcon;
    public Sprite googlePlayIcon;

    public ButtonAccountToggle toggleServer;
    public ButtonAccountToggle toggleLocal;
    public ButtonAccount accountButton;

    LobbyClassBridge.AccountType selectedType;

    public void SetStoreIcon(LobbyClassBridge.StoreInfo storeInfo)
    {
        storeIcon.sprite = storeInfo == LobbyClassBridge.StoreInfo.GooglePlay ? googlePlayIcon : gameCenterIcon;
    }

    public void SelectAccountInfo(LobbyClassBridge.AccountType type)
    {
        selectedType = type;
        if (type == LobbyClassBridge.AccountType.Server)
            toggleLocal.ButtonOnOff(LobbyClassBridge.OnOff.Off);
        else
            toggleServer.ButtonOnOff(LobbyClassBridge.OnOff.Off);
        accountButton.ButtonOnOff(LobbyClassBridge.OnOff.On);
    }

    public void SetAccount()
    {
        LobbyClassBridge.lobbyControl.SetAccountInfo(selectedType);
    }
}
