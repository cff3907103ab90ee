/*
 * Tracks once-per-day Facebook actions and share rewards in PlayerPrefs. Each Set method stores a
 * day, truncated to midnight by PPFUtil, as a string. Each GetAvailable method re-parses that
 * string and reports true when nothing is stored or the stored day differs from today, so the
 * action becomes available again after local midnight. The stored share count selects a descending
 * reward tier.
 */
using System;
using UnityEngine;

public class PPFFaceBook
{
    private static readonly string cFirstLogin = "FaceBookLogin";        // FaceBook각 로그인시 최초 로그인여부
    private static readonly string cDailyInviteGame = "FaceBookInviteGame";    // FaceBook 일 1회익 초대여부          
    private static readonly string cDailyFeedShare = "FaceBookFeedShare";      // FaceBook 일 1회익 피드공유여부
    private static readonly string cFeedShareCount = "FaceBookFeedShareCount"; // 공유횟수
    private static readonly string cDailyRefreshToken = "FaceBookRefreshToken";// FaceBook 일 1회익 AccessToken 갱신여부
    /// <summary>
    /// Fallback marker meaning the key was never written; every read compares against it.
    /// </summary>
    private static readonly string cNone = "FaceBookNone";
    /// <summary>
    /// Used both as the first-login reward and as the reward for the first feed share.
    /// </summary>
    private const int cRewardFaceBookFirstLogin = 2000;

    public void SetFirstLogin()
    {
        PlayerPrefs.SetString(cFirstLogin, PPFUtil.NowLocalDay.ToString());
    }

    public void SetDailyInviteGame()
    {
        PlayerPrefs.SetString(cDailyInviteGame, PPFUtil.NowLocalDay.ToString());
    }

    public void SetDailyFeedShare()
    {
        PlayerPrefs.SetString(cDailyFeedShare, PPFUtil.NowLocalDay.ToString());
    }

    public void SetDailyFeedShare( DateTime pDateTime )
    {
        // Truncates the given time to its day, so a share stamped late in the evening still counts
        // for that calendar day.
        PlayerPrefs.SetString( cDailyFeedShare, PPFUtil.ConvertDay( pDateTime ).ToString( ) );
    }

    public void SetFeedShareCount( int pCount )
    {
        PlayerPrefs.SetInt( cFeedShareCount, pCount );
    }


    public void SetDailyRefreshToken()
    {
        PlayerPrefs.SetString( cDailyRefreshToken, PPFUtil.NowLocalDay.ToString( ) );
    }

    public bool GetAvailableFirstLogin()
    {
        string playerPrefs = PlayerPrefs.GetString(cFirstLogin, cNone);
        // Only checks whether a value other than the marker exists; the stored date is not
        // consulted, so after SetFirstLogin this stays false from then on.
        return playerPrefs.Equals(cNone);
    }

    public bool GetAvailableDailyInviteGame()
    {
        string playerPrefs = PlayerPrefs.GetString(cDailyInviteGame, cNone);

        if( string.Compare( playerPrefs, cNone ) == 0 )
        {
            return true;
        }

        DateTime lParsedDateTime = DateTime.Parse( playerPrefs );

        // Both sides are midnight-truncated, so equality means the same local day; a value stored
        // yesterday makes this true.
        return PPFUtil.NowLocalDay.Equals( lParsedDateTime ) == false;
    }

    public bool GetAvailableDailyFeedShare()
    {
        string playerPrefs = PlayerPrefs.GetString(cDailyFeedShare, cNone);

        if( string.Compare( playerPrefs, cNone ) == 0 )
        {
            return true;
        }

        DateTime lParsedDateTime = DateTime.Parse( playerPrefs );

        return PPFUtil.NowLocalDay.Equals( lParsedDateTime ) == false;
    }

    public DateTime GetFeedShareTimestamp()
    {
        string playerPrefs = PlayerPrefs.GetString( cDailyFeedShare, cNone );

        if( string.Compare( playerPrefs, cNone ) == 0 )
        { 
            // With no share recorded this returns default(DateTime), the minimum date.
            return new DateTime();
        }

        return DateTime.Parse( playerPrefs );
    }

    public TimeSpan GetFeedShareRemainTimeStamp( )
    {
        string playerPrefs = PlayerPrefs.GetString( cDailyFeedShare, cNone );

        if( string.Compare( playerPrefs, cNone ) == 0 )
        {
            // Never having shared yields a zero span.
            return new TimeSpan( );
        }

        DateTime lParsedDateTime = DateTime.Parse( playerPrefs );
        // Rebuilds the stored day at midnight and adds one day, so the result is the time left
        // until that next midnight. For example, it is 3 hours at 21:00 on the share day, and zero
        // or negative once that midnight has passed.
        DateTime lNextDay = new DateTime( lParsedDateTime.Year, lParsedDateTime.Month, lParsedDateTime.Day );
        lNextDay = lNextDay.AddDays( 1.0 );

        return lNextDay - DateTime.UtcNow.ToLocalTime( );
    }

    public int GetFeedShareCount( )
    {
        return PlayerPrefs.GetInt( cFeedShareCount, 0 );
    }

    public int GetFeedShareReward()
    {
        int lReward = 0;
        // Count 0 gives 2000, count 1 gives 1000, and any other count, including a negative one,
        // gives 500.
        switch (GetFeedShareCount())
        {
            case 0:
                {
                    lReward = cRewardFaceBookFirstLogin;
                    break;
                }
            case 1:
                {
                    lReward = 1000;
                    break;
                }
            default:
                {
                    lReward = 500;
                    break;
                }
        }

        return lReward;
    }

    public int GetFirstLoginReward()
    {
        return cRewardFaceBookFirstLogin;
    }

    public bool GetAvailableDailyRefreshToken()
    {
        string playerPrefs = PlayerPrefs.GetString(cDailyRefreshToken, cNone);

        if( string.Compare( playerPrefs, cNone ) == 0 )
        {
            return true;
        }

        DateTime lParsedDateTime = DateTime.Parse( playerPrefs );

        return PPFUtil.NowLocalDay.Equals( lParsedDateTime ) == false;
    }
}
