using System;
using UnityEngine;

// LobbyControl's 7 language buttons follow this order; the names are the columns of the localizing tables
public enum LocalizingLanguage {
    English,
    Korean,
    Japanese,
    ChineseSimplified,
    ChineseTraditional,
    Spanish,
    Arabic,
}

// Key,English,Korean,... - a missing text falls back to English, then to the key
public class LocalizingTable {
    public static readonly string cCSVTablePath = "LocalizingTableCSV";
    private static readonly string cKeyColumnName = "Key";

    private static LocalizingTable sInstance = null;
    private CSVTable mCSVTable = new CSVTable();

    public LocalizingLanguage aLanguage { get; private set; }
    public bool aIsRightAlignment { get { return aLanguage == LocalizingLanguage.Arabic; } }                     // 아라비아 언어는 오른쪽 정렬
    public bool aIsForceDefaultFont { get { return aLanguage <= LocalizingLanguage.Korean; } }                   // 기본 Font 가 영어, 한국어를 지원

    public static LocalizingTable get {
        get {
            if (sInstance == null)
                CreateSingleton();
            return sInstance;
        }
    }

    public static void CreateSingleton() {
        if (sInstance == null)
            sInstance = new LocalizingTable(cCSVTablePath);
    }

    public LocalizingTable(string pCSVTablePath) {
        mCSVTable.Load(Asset.LoadText(Config.get.GetStringValue("TablesBundle"), pCSVTablePath), cKeyColumnName);
        aLanguage = GetDefaultLanguage();
    }

    public string GetLocalizingText(string pKey) {
        return GetLocalizingText(pKey, aLanguage);
    }

    public string GetLocalizingText(string pKey, LocalizingLanguage pLanguage) {
        CSVRow lRow = mCSVTable.GetRow(pKey ?? string.Empty);
        string lText;
        if (lRow == null) {
            Debug.LogWarning("can't find localizing key '" + pKey + "'");
            return pKey;
        }
        if (!lRow.TryStringValue(pLanguage.ToString(), out lText) && !lRow.TryStringValue(LocalizingLanguage.English.ToString(), out lText, pKey))
            Debug.LogWarning("no localizing text of '" + pKey + "'");
        return lText;
    }

    public void SetLanguage(LocalizingLanguage pLanguage) {
        aLanguage = pLanguage;
    }

    public LocalizingLanguage ParseLocalizingLanguage(string pToken) {
        LocalizingLanguage lLanguage;
        if (Enum.TryParse(pToken, out lLanguage) && Enum.IsDefined(typeof(LocalizingLanguage), lLanguage))
            return lLanguage;
        Debug.LogWarning("invalid LocalizingLanguage '" + pToken + "'");
        return GetDefaultLanguage();
    }

    public LocalizingLanguage GetDefaultLanguage() {
        LocalizingLanguage lLanguage;
        return Enum.TryParse(Application.systemLanguage.ToString(), out lLanguage) ? lLanguage : LocalizingLanguage.English;
    }
}
