/*
 * Registers the UI element it sits on into one of four collections on
 * LobbyClassBridge.lobbyManager.uicontents, picked by contentType and keyed by a string built in
 * Awake. Awake completes the key before Start registers it, so the key used for registration
 * carries the panel and mainIndex suffixes.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Evsavo/SubScr/ContentCollector", 14)]
public class ContentCollector : MonoBehaviour
{
    public string contentskey;
    public ContentType contentType;
    public LobbyManager.PanalType panel;
    public ContentMainIndex mainIndex;

    void Awake()
    {
        // The key is the Inspector prefix followed by the two enum names, e.g. prefix "Nick" with
        // mainIndex PlayerNick gives "Nick" + panel name + "PlayerNick".
        contentskey = contentskey + panel.ToString() + mainIndex.ToString();
    }

    void Start()
    {
        AddContents();
    }

    private void AddContents()
    {
        // A contentType with no matching case registers nothing, and whatever GetComponent returns
        // is passed to Add unchanged.
        switch (contentType)
        {
            case ContentType.InputField:
                LobbyClassBridge.lobbyManager.uicontents.inputfield.Add(contentskey, GetComponent<InputField>());
                break;
            case ContentType.VarString:
                LobbyClassBridge.lobbyManager.uicontents.varString.Add(contentskey, GetComponent<Text>());
                break;
            case ContentType.Actor:
                LobbyClassBridge.lobbyManager.uicontents.actor.Add(contentskey, gameObject);
                break;
            case ContentType.Icon:
                LobbyClassBridge.lobbyManager.uicontents.icon.Add(contentskey, GetComponent<Image>());
                break;
        }
    }

    public enum ContentMainIndex
    {
        PopUp = 0,
        Main = 1,
        PlayerNick = 2,
        Root = 3,
        GoldInfo = 4,
        Jump = 5,
        Damp = 6,
        Difficulty = 7,
        ID = 8,
        ButtonToggleA = 9,
        ButtonLogOut = 10,
        StringOfflineA = 11,
        StringOfflineB = 12,
    }

    public enum ContentType
    {
        InputField = 0,
        VarString = 1,
        Actor = 2,
        Icon = 3,
    }
}
