/*
 * Calls SetUpSprite on start; holds a tk2d sprite, asset info and a clip id.
 */
using UnityEngine;

public class SpriteProxy : MonoBehaviour
{
    public tk2dSprite vSprite;
    public AssetInfo vSpriteAssetInfo;
    public int vClipId;

	// Use this for initialization
	void Start () {
        SetUpSprite();
	}

    public void SetUpSprite()
    {
    }
}
