using UnityEngine;

// Config - settings of the build read from Resources/Config (Name,Value): TablesBundle, AssetManagerPath, PlayTimePath
public class Config {
    public static readonly string cConfigPath = "Config";

    private static Config sInstance = null;
    private CSVTable mCSVTable = new CSVTable();

    public static Config get {
        get {
            if (sInstance == null) {
                CreateSingleton();
            }
            return sInstance;
        }
    }

    public static void CreateSingleton() {
        if (sInstance == null) {
            sInstance = new Config();
        }
    }

    public Config() {
        TextAsset lTextAsset = Resources.Load(cConfigPath, typeof(TextAsset)) as TextAsset;
        if (lTextAsset == null) {
            Debug.LogError("can't load " + cConfigPath + " - " + this);
        }
        mCSVTable.Load(lTextAsset == null ? null : lTextAsset.text, "Name");
    }

    public string GetStringValue(string pKey) {
        CSVRow lRow = mCSVTable.GetRow(pKey);
        if (lRow == null) {
            Debug.LogError("can't find config '" + pKey + "' - " + this);
        }
        return mCSVTable.GetStringValue(lRow, "Value");
    }
}
