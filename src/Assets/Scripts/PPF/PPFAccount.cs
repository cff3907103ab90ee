/*
 * Persists account identity, data-version markers and player options in Unity PlayerPrefs under
 * fixed global keys. Nothing is cached in the object, so every getter reads storage fresh and
 * every setter writes straight through. When a key is absent, the getters supply fallbacks: the
 * GUID falls back to a sentinel that IsFirstPrefAccount detects, balance number and language come
 * from GameConfig and LocalizingTable, and the toggles default to 1 or 0. GetAccountPrefPrefix
 * turns the stored GUID into a prefix for account-scoped keys.
 */
using System;
using UnityEngine;

public class PPFAccount
{
    public enum ACCOUNT_TYPE
    {
        LOCAL,
        GUEST,
        ONLINE
    }

    private const GameMode cDefaultGameMode = GameMode.TimeAttack;

    /// <summary>
    /// These key strings are shared across the whole PlayerPrefs store, so renaming one orphans
    /// values already saved under the old name.
    /// </summary>
    private static readonly string cSaveVersionPrefKey = "SaveVersion";
    private static readonly string cBalanceVersionPrefKey = "BalanceVersion";
    private static readonly string cBalanceNoPrefKey = "BalanceNo";
    private static readonly string cAccountGuidPrefKey = "AccountGuid";
    private static readonly string cAccountType = "AccountType";
    /// <summary>
    /// Sentinel GUID returned when no GUID is stored. IsFirstPrefAccount compares against it, so
    /// storing this exact string through SetAccountGuid also counts as having no account.
    /// </summary>
    private static readonly string cNullAccountGuid = "null_0";
    private static readonly string cLocalizingLanguagePrefKey = "LocalizingLanguage";
    private static readonly string cEffectOptionPrefKey = "EffectOption";
    private static readonly string cLightOptionPrefKey = "LightOption";
    private static readonly string cAirplaneModeOptionPrefKey = "AirplaneModeOption";
    private static readonly string cGameModePrefKey = "GameMode";

    public void SetSaveVersion(int pSaveVersion)
    {
        PlayerPrefs.SetInt(cSaveVersionPrefKey, pSaveVersion);
    }

    public void SetBalanceVersion(string pBalanceVersion)
    {
        PlayerPrefs.SetString(cBalanceVersionPrefKey, pBalanceVersion);
    }

    public void SetBalanceNumber(int pBalanceNo)
    {
        PlayerPrefs.SetInt(cBalanceNoPrefKey, pBalanceNo);
    }

    public void SetAccountGuid(string pAccountGuid)
    {
        PlayerPrefs.SetString(cAccountGuidPrefKey, pAccountGuid);
    }

    public void SetAccountType(ACCOUNT_TYPE pAccountType)
    {
        // Stored as the enum name, for example "GUEST", and parsed back by name in GetAccountType.
        PlayerPrefs.SetString(cAccountType, pAccountType.ToString());
    }

    public void SetLocalizingLanguage(string pLocalizingLanguage)
    {
        PlayerPrefs.SetString(cLocalizingLanguagePrefKey, pLocalizingLanguage);
    }

    public void SetEffectOption(int pEffecOption)
    {
        PlayerPrefs.SetInt(cEffectOptionPrefKey, pEffecOption);
    }

    public void SetLightOption(int pLightOption) 
    {
	    PlayerPrefs.SetInt(cLightOptionPrefKey, pLightOption);
    }

    public void SetAirplaneModeOption(int pAirplaneModeOption)
    {
        PlayerPrefs.SetInt(cAirplaneModeOptionPrefKey, pAirplaneModeOption);
    }

    public void SetGameMode(string pGameMode)
    {
        PlayerPrefs.SetString(cGameModePrefKey, pGameMode);
    }
	
    public int GetSaveVersion()
    {
        // With no stored key PlayerPrefs returns 0; HasSaveVersionKey tells a missing value apart
        // from a saved 0.
        return PlayerPrefs.GetInt(cSaveVersionPrefKey); 
    }

    public string GetBalanceVersion()
    {
        return PlayerPrefs.GetString(cBalanceVersionPrefKey);
    }

    public int GetBalanceNumber()
    {
        return PlayerPrefs.GetInt(cBalanceNoPrefKey, GameConfig.get.aDefaultBalanceNo);
    }

    public string GetAccountGuid()
    {
        string guid = PlayerPrefs.GetString(cAccountGuidPrefKey, cNullAccountGuid);
        return guid;
    }

    public ACCOUNT_TYPE GetAccountType()
    {
        // A missing key defaults to "LOCAL". Any stored string that is neither "LOCAL" nor
        // "GUEST", including "ONLINE" or an unknown value, falls through to ONLINE.
        string accountType = PlayerPrefs.GetString(cAccountType, ACCOUNT_TYPE.LOCAL.ToString());

        if (ACCOUNT_TYPE.LOCAL.ToString().Equals(accountType))
        {
            return ACCOUNT_TYPE.LOCAL;
        }
        else if (ACCOUNT_TYPE.GUEST.ToString().Equals(accountType))
        {
            return ACCOUNT_TYPE.GUEST;
        }

        return ACCOUNT_TYPE.ONLINE;
    }

    public string GetLocalizingLanguage()
    {
        return PlayerPrefs.GetString(cLocalizingLanguagePrefKey, LocalizingTable.get.GetDefaultLanguage().ToString());
    }

    public int GetEffectOption()
    {
        // The effect and light options default to 1 and the airplane-mode option to 0 when never
        // saved.
        return PlayerPrefs.GetInt(cEffectOptionPrefKey, 1);
    }

    public int GetLightOption()
    {
        return PlayerPrefs.GetInt(cLightOptionPrefKey, 1);
    }

    public int GetAirplaneModeOption()
    {
        return PlayerPrefs.GetInt(cAirplaneModeOptionPrefKey, 0);
    }

    public string GetGameMode()
    {
        // The default is the TimeAttack enum name; the value is stored and returned as a plain
        // string and never parsed here.
        return PlayerPrefs.GetString(cGameModePrefKey, GameMode.TimeAttack.ToString());
    }

    public bool IsFirstPrefAccount()
    {
        return string.Compare(GetAccountGuid(), cNullAccountGuid) == 0;
    }

    public string GetAccountPrefPrefix()
    {
        // A stored GUID "abc" gives "abc_". With none stored, the sentinel yields "null_0_", so
        // all accounts without a GUID share one prefix.
        return GetAccountGuid() + "_";
    }

    public bool HasSaveVersionKey()
    {
        return PlayerPrefs.HasKey(cSaveVersionPrefKey);
    }

    public bool HasBalanceVersionKey()
    {
        return PlayerPrefs.HasKey(cBalanceVersionPrefKey);
    }

    public void DeleteAccountGuid()
    {
        // After deletion GetAccountGuid returns the sentinel again and IsFirstPrefAccount becomes
        // true.
        PlayerPrefs.DeleteKey(cAccountGuidPrefKey);
    }
}
