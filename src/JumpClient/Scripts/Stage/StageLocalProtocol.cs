/*
 * Runs the game with no server behind the same protocol interface. CreateOrJoinRoom initializes
 * the room from StageNetwork's random settings and creates the player in slot 0. A coroutine
 * raises the enter and spawn callbacks and then starts the per-frame play loop. When
 * vIsRandomLatency is set, each callback coroutine first waits a random delay. Disconnect stops
 * the loop, schedules the leave callback and resets the room.
 */
using System;
using System.Collections;
using UnityEngine;

public class StageLocalProtocol : MonoBehaviour, IJumpProtocol
{
    public StageNetwork vStageNetwork;

    public bool vIsRandomLatency;
	
	/// <summary>
	/// Bounds in seconds for Random.Range; with the defaults each delayed callback fires 0.1 to 0.3
	/// s after its coroutine starts.
	/// </summary>
	public float vRandomLatencyMin = 0.1f;
	public float vRandomLatencyMax = 0.3f;
	
	JumpRoom mLocalJumpRoom;
    JumpPlayer mLocalJumpPlayer;

	/// <summary>
	/// Set by _UpdatePlay and cleared by Disconnect; _CallOnEnterRoomDelegate checks it so entering
	/// a room while the loop runs does not start a second loop.
	/// </summary>
	bool mIsUpdatePlay;

	void Awake()
	{
        if (vStageNetwork == null)
            Debug.LogError("vStageNetwork is empty - " + this);

        mLocalJumpRoom = new JumpRoom();
		mIsUpdatePlay = false;
	}

	public bool aIsReady
    {
        get { return true; }
    }

    public OnEnterRoomDelegate aOnEnterRoomDelegate { get; set; }
    public OnLeaveRoomDelegate aOnLeaveRoomDelegate { get; set; }
    public OnSpawnPlayerDelegate aOnSpawnPlayerDelegate { get; set; }
    public OnRemovePlayerDelegate aOnRemovePlayerDelegate { get; set; }
    public OnRespawnPlayerDelegate aOnRespawnPlayerDelegate { get; set; }
    public OnStartPlayDelegate aOnStartPlayDelegate { get; set; }

    public void CreateOrJoinRoom(string pPlayerName, JumpCharacterSpec pCharacterSpec)
    {
        // Uses the inspector states only when exactly 16 are given; otherwise null goes to Init
        // along with vRandomSeed.
        int[] randomStates = vStageNetwork.vRandomStates.Length == 16 ? vStageNetwork.vRandomStates : null;
        mLocalJumpRoom.Init(randomStates, vStageNetwork.vRandomSeed);

        mLocalJumpPlayer = mLocalJumpRoom.CreatePlayer(0, pPlayerName, pCharacterSpec, false);

        StartCoroutine(_CallOnEnterRoomDelegate(mLocalJumpRoom));
    }

    public void Disconnect()
    {
		// Ends _UpdatePlay's loop at its next check. Without latency, the leave callback runs
		// before Reset; with latency, it receives the room after Reset.
		mIsUpdatePlay = false;

        StartCoroutine(_CallOnLeaveRoomDelegate(mLocalJumpRoom));

        mLocalJumpRoom.Reset();
    }

    public void Input_Charge()
    {
        if (mLocalJumpPlayer.aGameOverState != JumpPlayerState.None)
            return;

        if (mLocalJumpPlayer.aIsCharging == true)
            return;

        mLocalJumpPlayer.StartCharge();
    }

    public void Input_Jump()
    {
        if (mLocalJumpPlayer.aGameOverState != JumpPlayerState.None)
            return;

        if (GameConfig.get.aGameInputType == GameInputType.Charge && mLocalJumpPlayer.aIsCharging == false)
            return;

        mLocalJumpPlayer.Jump();
    }

    /// <summary>
    /// Restarts the player and reports the respawn at once, without the latency delay.
    /// </summary>
    public void StartContinue()
    {
        mLocalJumpPlayer.StartContinue();

        if (aOnRespawnPlayerDelegate != null)
            aOnRespawnPlayerDelegate(mLocalJumpPlayer);
    }

	/// <summary>
	/// Updates the room only while the player has no game-over state; during game over it keeps
	/// yielding, and it exits once aIsContinue is set or Disconnect clears mIsUpdatePlay.
	/// </summary>
	IEnumerator _UpdatePlay()
    {
        mIsUpdatePlay = true;

		mLocalJumpRoom.StartPlay();

        do
        {
            if (mLocalJumpPlayer.aGameOverState == JumpPlayerState.None)
                mLocalJumpRoom.UpdatePlay(mLocalJumpPlayer);

            if (mLocalJumpPlayer.aGameOverState != JumpPlayerState.None && mLocalJumpPlayer.aIsContinue == true)
                break;

            yield return null;
        } while (mIsUpdatePlay == true);
	}

    float _GetRandomLatency()
    {
		return UnityEngine.Random.Range(vRandomLatencyMin, vRandomLatencyMax);
	}
	
    IEnumerator _CallOnEnterRoomDelegate(JumpRoom pJumpRoom)
	{
        // Without latency this coroutine never yields, so StartCoroutine runs every callback
        // before CreateOrJoinRoom returns.
        if (vIsRandomLatency == true)
			yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnEnterRoomDelegate != null)
            aOnEnterRoomDelegate(pJumpRoom);

        for (int i = 0; i < mLocalJumpRoom.aPlayers.Length; ++i)
        {
            if (mLocalJumpRoom.aPlayers[i] != null && aOnSpawnPlayerDelegate != null)
                aOnSpawnPlayerDelegate(mLocalJumpRoom.aPlayers[i]);
        }

        if (mIsUpdatePlay == false)
            StartCoroutine(_UpdatePlay());
	}
	
    IEnumerator _CallOnLeaveRoomDelegate(JumpRoom pJumpRoom)
	{
        if (vIsRandomLatency == true)
			yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnLeaveRoomDelegate != null)
            aOnLeaveRoomDelegate(pJumpRoom);
	}

    IEnumerator _CallOnSpawnPlayerDelegate(JumpPlayer pJumpPlayer)
	{
        if (vIsRandomLatency == true)
			yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnSpawnPlayerDelegate != null)
            aOnSpawnPlayerDelegate(pJumpPlayer);
	}

    IEnumerator _CallOnRemovePlayerDelegate(JumpPlayer pJumpPlayer)
    {
        if (vIsRandomLatency == true)
            yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnRemovePlayerDelegate != null)
            aOnRemovePlayerDelegate(pJumpPlayer);
    }
    
    /// <summary>
    /// pJumpPlayer is not passed on; the start-play callback takes no arguments.
    /// </summary>
    IEnumerator _CallOnStartPlayDelegate(JumpPlayer pJumpPlayer)
    {
        if (vIsRandomLatency == true)
            yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnStartPlayDelegate != null)
            aOnStartPlayDelegate();
    }

    IEnumerator _CallOnRespawnPlayDelegate(JumpPlayer pJumpPlayer)
    {
        if (vIsRandomLatency == true)
            yield return new WaitForSeconds(_GetRandomLatency());

        if (aOnRespawnPlayerDelegate != null)
            aOnRespawnPlayerDelegate(pJumpPlayer);
    }
}
