/*
 * Static helpers that reduce times to calendar days and map character specs and continues to store
 * product keys, each reading only the AOS fields.
 */
using System;

public class PPFUtil
{
    public static DateTime NowLocalDay
    {
        get
        {
            // Converts the current UTC time to device local time, then drops the time of day, so
            // 23:30 local becomes midnight of that same local day.
            DateTime lUtcNow = DateTime.UtcNow.ToLocalTime( );

            return new DateTime(lUtcNow.Year, lUtcNow.Month, lUtcNow.Day);
        }
    }

    public static DateTime ConvertDay(DateTime pTime) 
    {
        return new DateTime(pTime.Year, pTime.Month, pTime.Day);
    }

    
    public static string GetPlatformStoreProductKey(JumpCharacterSpec pJumpCharacterSpec)
    {
        string lPlatformStore = pJumpCharacterSpec.aAOSProductKey;
        return lPlatformStore;
    }

    public static JumpCharacterSpec GetPlatformCharacterSpecByStoreId(string lStoreProductId)
    {
        JumpCharacterSpec lJumpCharacterSpec = JumpCharacterSpecTable.get.FindSpecByAOSStoreId(lStoreProductId);

        return lJumpCharacterSpec;
    }

    public static string GetPlatformStoreContinueProductKey()
    {
        string lPlatformStore = GameConfig.get.aContinueAOSProductKey;
        return lPlatformStore;
    }
}
