/*
 * Caches lobby components in static fields on wake-up, so other scripts reach them through the
 * class name, without references. The Start of LobbyDevLevelManager and the click handlers of
 * LobbyButtonSprite read these fields, so this Awake must run first.
 */
using UnityEngine;

public class LobbyClassBridge : MonoBehaviour {

    public enum AccountType
    {
        Server = 0,
        Local = 1,
    }

    public enum StateInOut
    {
        In,
        Out
    }

    public enum OnOff
    {
        On,
        Off
    }

    public enum StoreInfo
    {
        Gamecenter,
        GooglePlay
    }

    public enum CharacterBuyType
    {
        InApp,
        Gold,
        InAppNGold
    }
    public static LobbyManager lobbyManager;
    public static LobbyControl lobbyControl;
    public static OptionManager optionManager;
    public static LobbySound lobbySound;
    public static MoreGameCachControl moreGameCachControl;
    public static MoreGameCtr moreGameCtr;
    public static MoreGameActor moreGameActor;

    void Awake()
    {
        // These four come from this object and the three after them from its children, so the
        // script must sit on the lobby root.
        lobbyManager = GetComponent<LobbyManager>();
        lobbyControl = GetComponentInChildren<LobbyControl>();
        optionManager = GetComponent<OptionManager>();
        lobbySound = GetComponentInChildren<LobbySound>();
        moreGameCachControl = GetComponent<MoreGameCachControl>();
        // GameObject.Find matches only active objects by name, so a missing or inactive object
        // makes GetComponent throw here.
        moreGameCtr = GameObject.Find("MoreGameDev").GetComponent<MoreGameCtr>();
        moreGameActor = GameObject.Find("MoreGameFairy").GetComponent<MoreGameActor>();

    }

    
}
