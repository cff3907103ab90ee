using System;

/// <summary>
/// 게임 서버 통신 인터페이스 (GameHttpNetwork 가 구현)
/// </summary>
public interface IGameNetworkProtocol
{
    bool aIsConnected { get; }

    void InitNetwork();
    void DisconnectNetwork();
    void SetServerStatus(bool pIsServerOnline);

    void Request_Check_Alive(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
    void Request_GameUserInfo(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
    void Request_RecordGold(DateTime pLogTime, int pChangeGold, GameNetworkProtocol.GoldChangeType pGoldChangeType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
    void Request_RecordPlay(DateTime pLogTime, DateTime pStartTime, int pPlayCharacterCode, int pRecordHeight, int pBestHeight,
        int pSkillACount, int pSkillBCount, int pTotalRanking, int pRewardGold, int pFinalGold, GameNetworkProtocol.PlayEndType pPlayEndType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
    void Request_RecordCharacter(DateTime pLogTime, int pChangeCharacter, GameNetworkProtocol.CharacterChangeType pCharacterChangeType, int pChangeGold, int pFinalGold,
        int pChangeCharacterSpecNo, GameNetworkProtocol.CharacterUnlockType pCharacterUnlockType, string pReceipt, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
}
