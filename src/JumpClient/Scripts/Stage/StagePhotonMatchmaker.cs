/*
 * Uses Photon callbacks to get into a two-player room. After connecting to the master server or
 * joining the lobby it tries a random room. If that fails, it creates an unnamed room limited to
 * two players.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class StagePhotonMatchmaker : Photon.PunBehaviour
{
    public bool vIsLogEvent;

    public override void OnJoinedLobby()
    {
        if (vIsLogEvent == true)
            Debug.Log("OnJoinedLobby() - " + this);

        PhotonNetwork.JoinRandomRoom();
    }

    // 마스터서버로 connet(TryConnect는?)을 성공한 후 JoinRandomRoom을 시도
    public override void OnConnectedToMaster()
    {
        if (vIsLogEvent == true)
            Debug.Log("OnConnectedToMaster() - " + this);

        PhotonNetwork.JoinRandomRoom();
    }

    // 방에 들어가지 못하면 방을 만든다.
    public void OnPhotonRandomJoinFailed()
    {
        if (vIsLogEvent == true)
            Debug.Log("OnPhotonRandomJoinFailed() - " + this);

        RoomOptions ro = new RoomOptions();
        ro.MaxPlayers = 2;

        // A null room name lets the Photon server assign one.
        PhotonNetwork.CreateRoom(null, ro, null);
    }

    public override void OnJoinedRoom()
    {
        if (vIsLogEvent == true)
            Debug.Log("OnJoinedRoom() - " + this);
    }
}
