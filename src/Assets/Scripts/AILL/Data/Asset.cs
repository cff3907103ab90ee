/*
 * Loads a TextAsset through AssetManager with a key built from bundle name and path, and returns
 * its text.
 */
using UnityEngine;

public class Asset {
    public Asset() {
    }

    public static string LoadText(string pTextAssetBundle, string pTextAssetPath) {
        var key = AssetManager.get.CreateAssetKey(pTextAssetBundle, pTextAssetPath);
        TextAsset text_asset = AssetManager.get.Load<TextAsset>(key);
        return text_asset.text;
    }
}
