/*
 * A test panel that drives a GameHttpNetwork component from UI buttons. A connect button writes a
 * server choice into the network component and then connects with the inspector-set USN and login
 * tag. Record buttons send play and gold records built from inspector fields plus the current
 * local time. The airplane-mode toggle flips the game-wide option held by GameManager.main and
 * refreshes a label from it. Messages go to an on-screen Text console, with the newest entry on
 * top.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameNetworkProtocol;

public class GameHttpNetworkTest : MonoBehaviour
{
    //-----------------------------------------------------------------------

    public GameHttpNetwork vNetwork;

    /// <summary>
    /// Console output target; AddLog writes into it by prepending, so the latest message is always
    /// the first line.
    /// </summary>
    public Text vConsoleText;
    public Text vAirplaneModeText;
    /// <summary>
    /// The label strings that _UpdateAirplaneModeText chooses between, based on GameManager's
    /// current airplane-mode flag.
    /// </summary>
    public string vAirplaneModeOnText = "Airplane Mode On";
    public string vAirplaneModeOffText = "Airplane Mode Off";
    //-----------------------------------------------------------------------
    public bool vIsLoginOnStart = true;
    /// <summary>
    /// Sent as the first argument of ConnectNetwork, together with vLoginTag, by each of the three
    /// connect methods.
    /// </summary>
    public string vUsnText;
    public string vLoginTag = "test login";

    //-----------------------------------------------------------------------
    public int vRecordPlayCharacterCode = 11;
    public int vRecordHeight = 9991;
    public int vBestHeight = 9991;
    public int vRecordSkillACount = 9992;
    public int vRecordSkillBCount = 9993;
    public int vRecordTotalRanking = 9994;
    public int vRewardGold = 9995;
    public int vResultGold = 9996;
    public GameNetworkProtocol.PlayEndType vPlayEndType;
    public string vPlayLogTag = "test";

    //-----------------------------------------------------------------------
    public int vChangeGold = 8888;
    public int vChangeGoldFinal = 88888;
    public GameNetworkProtocol.GoldChangeType vGoldChangeType = GameNetworkProtocol.GoldChangeType.EventGift;
    public string vGoldLogTag = "test";

    //-----------------------------------------------------------------------
    public int vChangeCharacter = 21;
    public int vChangeCharacterGold = 7777;
    public int vChangeCharacterGoldFinal = 77777;
    public GameNetworkProtocol.CharacterChangeType vCharacterChangeType = GameNetworkProtocol.CharacterChangeType.EventGift;
    public string vCharacterLogTag = "test";

    //-----------------------------------------------------------------------
    public string vBribevelLoginId = "1234567";

    //-----------------------------------------------------------------------
    void Awake()
    {
        // Missing references are only reported here and execution continues, so a later call that
        // uses an unassigned field throws NullReferenceException.
        if (vNetwork == null) Debug.LogError("vNetwork is empty - " + this);
        if (vConsoleText == null) Debug.LogError("vConsoleText is empty - " + this);
        if (vAirplaneModeText == null) Debug.LogError("vAirplaneModeText is empty - " + this);
    }

    //-----------------------------------------------------------------------
    void OnEnable()
    {
        // The label is refreshed on every enable because the airplane-mode flag lives in
        // GameManager and may change while this panel is disabled.
        _UpdateAirplaneModeText();
    }

    //-----------------------------------------------------------------------
    void OnDisable()
    {
    }

    //-----------------------------------------------------------------------

    public void ClearLog()
    {
        // Unlike AddLog, this has no null check, so it requires vConsoleText to be assigned.
        vConsoleText.text = string.Empty;
    }

    //-----------------------------------------------------------------------
    public void AddLog(string pLogString)
    {
        if (vConsoleText != null)
        {
            // Each new entry is prepended, so AddLog("a") followed by AddLog("b") leaves the text
            // "> b\n> a\n".
            vConsoleText.text = "> " + pLogString + "\n" + vConsoleText.text;
        }
    }

    //-----------------------------------------------------------------------
    public void ConnectToLocalServer()
    {
        // The three connect methods differ only in the ConnectionServer value written to vNetwork
        // before the same ConnectNetwork call.
        vNetwork.vConnectionServer = GameHttpNetwork.ConnectionServer.Local;
        vNetwork.ConnectNetwork(vUsnText, vLoginTag);
    }
    //-----------------------------------------------------------------------
    public void ConnectToDevelopServer()
    {
        vNetwork.vConnectionServer = GameHttpNetwork.ConnectionServer.Develop;
        vNetwork.ConnectNetwork(vUsnText, vLoginTag);
    }
    //-----------------------------------------------------------------------
    public void ConnectToLiveServer()
    {
        vNetwork.vConnectionServer = GameHttpNetwork.ConnectionServer.Live;
        vNetwork.ConnectNetwork(vUsnText, vLoginTag);
    }

    //-----------------------------------------------------------------------
    public void Request_RecordPlay()
    {
        AddLog("request RecordPlay: " + vRecordHeight);

        // Both timestamps come from separate reads of System.DateTime.Now in local time, so they
        // can differ slightly. The completion callback ignores its error and user-info arguments.
        vNetwork.Request_RecordPlay(
            System.DateTime.Now,
            System.DateTime.Now,
            vRecordPlayCharacterCode,
            vRecordHeight,
            vBestHeight,
            vRecordSkillACount,
            vRecordSkillBCount,
            vRecordTotalRanking,
            vRewardGold,
            vResultGold,
            vPlayEndType,
            null,
            delegate(string pError, object pUserInfo)
            {
            });
    }
    //-----------------------------------------------------------------------
    public void Request_RecordGold()
    {
        AddLog("request RecordGold: " + vRecordHeight);

        // The change amount and change type come from the inspector, and the timestamp is the
        // current local time. As with the play record, the completion callback does nothing.
        vNetwork.Request_RecordGold(
            System.DateTime.Now,
            vChangeGold,
            vGoldChangeType,
            null,
                delegate(string pError, object pUserInfo)
                {
                });
    }
    //-----------------------------------------------------------------------
    public void Request_RecordCharacter()
    {
        AddLog("request RecordCharacter: " + vRecordHeight);
    }

    //-----------------------------------------------------------------------
    public void ToggleAirplaneMode()
    {
        // The new state is the inverse of GameManager's flag. The label and the log below then
        // read that flag back, so they reflect whatever SetAirplaneModeOption actually stored.
        bool lNewOptionState = !GameManager.main.aIsAirplaneModeOn;

        GameManager.main.SetAirplaneModeOption(lNewOptionState);

        _UpdateAirplaneModeText();

        if (GameManager.main.aIsAirplaneModeOn)
        {
            AddLog("airplane mode on");
        }
        else
        {
            AddLog("network mode on, connecting to server...");
        }
    }

    //-----------------------------------------------------------------------
    void _OnLogin(string pError, int pLoginId)
    {
        // A non-empty error is logged and ends the handler; a null or empty error counts as
        // success.
        if (!string.IsNullOrEmpty(pError))
        {
            AddLog(pError);
            return;
        }

        // On success, the logged URL is the one held by the network component's HTTP connector.
        AddLog("connect to server: " + vNetwork.vHttpConnector.vUrl);
    }

    //-----------------------------------------------------------------------
    void _OnBribevelLogin(string pError)
    {
        if (!string.IsNullOrEmpty(pError))
        {
            AddLog(pError);
            return;
        }

        AddLog("ok");
    }

    //-----------------------------------------------------------------------
    void _OnRecordPlay(string pError)
    {
        // Like the other result handlers, this logs the error text on failure and "ok" otherwise.
        if (!string.IsNullOrEmpty(pError))
        {
            AddLog(pError);
            return;
        }

        AddLog("ok");
    }

    //-----------------------------------------------------------------------
    void _OnRecordGold(string pError)
    {
        if (!string.IsNullOrEmpty(pError))
        {
            AddLog(pError);
            return;
        }

        AddLog("ok");
    }

    //-----------------------------------------------------------------------
    void _UpdateAirplaneModeText()
    {
        // Reads GameManager.main directly, so it requires GameManager.main to exist whenever the
        // panel is enabled or the toggle is pressed.
        vAirplaneModeText.text = GameManager.main.aIsAirplaneModeOn ? vAirplaneModeOnText : vAirplaneModeOffText;
    }

    //-----------------------------------------------------------------------
}
