/*
 * Holds the enums and callback delegate types shared by network code, plus two parsers that turn a
 * type name string back into a gold-change or character-change value.
 */
using UnityEngine;
using LitJson;

public class GameNetworkProtocol
{
    public enum PlayEndType
    {
        GameOver,
        Quit
    }

    /// <summary>
    /// Exact name matches are checked for only three members; every other string, null included,
    /// falls back to Shop.
    /// </summary>
    public GoldChangeType ParseGoldChangeType(string pGoldChangeTypeString)
    {
        if (0 == string.Compare(pGoldChangeTypeString, GoldChangeType.PlayReward.ToString())) return GoldChangeType.PlayReward;
        else
        if (0 == string.Compare(pGoldChangeTypeString, GoldChangeType.EventGift.ToString())) return GoldChangeType.EventGift;
        else
        if (0 == string.Compare(pGoldChangeTypeString, GoldChangeType.CharacterUnlock.ToString())) return GoldChangeType.CharacterUnlock;
        return GoldChangeType.Shop;
    }

    /// <summary>
    /// Values are implicit, so PlayReward is 0 and BannerReward is 14; inserting a member shifts
    /// every later value.
    /// </summary>
    public enum GoldChangeType
    {
        PlayReward,
        EventGift,
        CharacterUnlock,
        Shop,
        GradeUpReward,
		OfferWallReward,
		StageRewardedVideoReward,
		ShopRewardedVideoReward,
		AppEvaluationReward,
        FaceBookFirstLogin,
        FaceBookFeedShare,
        FaceBookAppInvite,
		AttendanceReward,
		Mission,
		BannerReward
    }

    /// <summary>
    /// Only the exact name Unlock maps to Unlock; anything else, null included, becomes EventGift.
    /// </summary>
    public CharacterChangeType ParseCharacterChangeType(string pCharacterChangeTypeString)
    {
        if (0 == string.Compare(pCharacterChangeTypeString, CharacterChangeType.Unlock.ToString())) return CharacterChangeType.Unlock;
        return CharacterChangeType.EventGift;
    }

    public enum CharacterChangeType
    {
        Unlock = 0,
        EventGift = 1
    }

    public enum CharacterUnlockType
    {
        Gold = 0,
        IAB = 1
    }

    public enum OsVersionType
    {
        ANDROID,
        WEB
    }

    public delegate void OnOnlineResponseDelegate(string pError, object pResult);
}

/// <summary>
/// Callback signatures for socket connection events; only the login callback carries data, as a
/// string.
/// </summary>
public class GameSocketNetworkProtocol
{
    public delegate void OnConnectNetworkDelegate();
    public delegate void OnNetworkErrorDelegate();
    public delegate void OnDisconnectNetworkDelegate();
    public delegate void OnLoginDelegate(string pLoginResult);
}
