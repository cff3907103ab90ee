/*
 * Links one stage player to the network through a JumpPlayerSync that InitPlayer creates and
 * shares with the StagePlayer. For a player that is not network-updated, Update sends its recorded
 * coordinates and action events in a CI_PlayGame packet about every 30 ms and clears the buffers.
 * For network-updated players, StageFingerProtocol passes incoming PlayGame packets to
 * SerializeView, which feeds the records into the same sync object.
 */
using UnityEngine;
using FingerNetworkModule;

public class StageFingerUnit : MonoBehaviour
{
    public JumpPlayerSync aJumpPlayerSync { get; private set; }

    public Transform aTransform { get; private set; }
    public StagePlayer aPlayer { get; private set; }
    public JumpPlayer aJumpPlayer { get; private set; }
    public JumpObject aJumpObject { get; private set; }

    float serializeTimer = 0;
    int aPlayerIdx;

    /// <summary>
    /// Must run before the first Update, which reads aJumpPlayerSync and aPlayer;
    /// StageFingerProtocol calls it in the same frame as AddComponent.
    /// </summary>
    public void InitPlayer(StagePlayer pPlayer, int playerIdx)
    {
        aPlayer = pPlayer;

        aJumpPlayer = pPlayer.aJumpPlayer;
        aJumpObject = pPlayer.aJumpObject;

        // 부모셋팅
        aTransform = transform;
        aTransform.parent = aPlayer.aTransform;

        aPlayerIdx = playerIdx;

        aJumpPlayerSync = new JumpPlayerSync();
        aJumpPlayerSync.InitSync(aJumpObject.aCoord, pPlayer.aJumpPlayer.aIsNetworkUpdating);

        aPlayer.SetJumpPlayerSync(aJumpPlayerSync);
    }

    void Update()
    {
        // Runs for local and remote players alike and uses unscaled time, so Time.timeScale
        // changes do not slow it.
        aJumpPlayerSync.UpdateFrameDelta(Time.unscaledDeltaTime);

        if (aPlayer.aJumpPlayer.aIsNetworkUpdating == false)
        {
            serializeTimer += Time.unscaledDeltaTime;

            // At 60 fps, about 0.0167 s per frame, the timer first exceeds 0.03 on the second
            // frame, so a packet goes out every other frame; resetting to 0 drops the leftover
            // time.
            if (serializeTimer > 0.03f)     // 30ms 마다 1회 전송
            {
                serializeTimer = 0;
                SendSerialize();
            }
        }
    }


	/// <summary>
	/// Layout is player index, sync time, coordinate count with time, x and y per record, then
	/// event count with time, event, and two params per record; each buffer is reset right after
	/// encoding, so every record is sent once.
	/// </summary>
	void SendSerialize()
    {
        // 전송
        OutPacket oPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_PlayGame);
		oPacket.Encode4(aPlayerIdx);
        oPacket.EncodeFloat(aJumpPlayerSync.aSyncTime);

        oPacket.Encode4(aJumpPlayerSync.aCoordRecordCount);
        for (int i = 0; i < aJumpPlayerSync.aCoordRecordCount; ++i)
        {
            JumpPlayerSync.CoordRecord eCOORD = aJumpPlayerSync.aCoordRecordBuffer[i];
            oPacket.EncodeFloat(eCOORD.aFrameTime);                
                oPacket.Encode4(eCOORD.aCoord.x);
                oPacket.Encode4(eCOORD.aCoord.y);
        }
        aJumpPlayerSync.ResetCoordRecordBuffer();

        oPacket.Encode4(aJumpPlayerSync.aActionEventRecordCount);
        for (int i = 0; i < aJumpPlayerSync.aActionEventRecordCount; ++i)
        {
            JumpPlayerSync.ActionEventRecord eRECODR = aJumpPlayerSync.aActionEventRecordBuffer[i];
            oPacket.EncodeFloat(eRECODR.aFrameTime);                
                oPacket.Encode4((int)eRECODR.aActionEvent);
                oPacket.Encode4(eRECODR.aEventParam1);
                oPacket.Encode4(eRECODR.aEventParam2);
        }
		aJumpPlayerSync.ResetActionEventRecordBuffer();

		// 보낸다.
		StageFingerProtocol.main.networkManager.SendPacket(oPacket, FingerPacket.EINTERCLIENT.NUM_IC);
	}

    /// <summary>
    /// Reads this packet after StageFingerProtocol has consumed the sub-type and player index.
    /// </summary>
    public void SerializeView(InPacket iPacket)
    {
        float pSyncTime = iPacket.DecodeFloat();

        // Rejects packets not newer than the last accepted one: with aNetworkTime 1.20, a packet
        // stamped 1.18 or 1.20 is dropped, leaving its records unread.
        if (aJumpPlayerSync.aNetworkTime >= pSyncTime)
            return;

        aJumpPlayerSync.UpdateNetworkSyncTime(pSyncTime);

        int eventCount = (int)iPacket.Decode4();
        for (int i = 0; i < eventCount; ++i)
        {
            float pFrameTime = iPacket.DecodeFloat();   
                int pCoordX = (int)iPacket.Decode4();
                int pCoordY = (int)iPacket.Decode4();
            aJumpPlayerSync.AddCoordRecord(pFrameTime, new CoordXY(pCoordX, pCoordY));
        }


        int abuseCount = (int)iPacket.Decode4();
        for (int i = 0; i < abuseCount; ++i)
        {
            float pFrameTime = iPacket.DecodeFloat();   
                JumpPlayerActionEvent pActionEvent = (JumpPlayerActionEvent)iPacket.Decode4();
                int pParam1 = (int)iPacket.Decode4();
                int pParam2 = (int)iPacket.Decode4();
            aJumpPlayerSync.AddActionEventRecord(pFrameTime, pActionEvent, pParam1, pParam2);
        }
    }
}
