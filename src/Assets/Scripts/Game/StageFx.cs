/*
 * Wraps one visual effect for StageFxManager. OnNewFx runs the one-time setup: it builds the
 * visual from vVfxPrefab as a child, creates the list node and resolves the sub-effect asset keys
 * through the manager. OnCreateFx places the effect for each use and resets its lifetime, and
 * Destroy passes it back to the manager's DestroyFx. UpdateCameraOffset and UpdateTile then adjust
 * the visual child, and Show respects the global effect setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageFx : MonoBehaviour
{
    public GameObject vVfxPrefab;
    /// <summary>
    /// The distance UpdateCameraOffset moves the visual along the given offset vector.
    /// </summary>
    public float vCameraOffset;
    public bool vIsFacingCamera;
    public bool vIsRotationLock;
    public float vDurationTime = 1;
    public bool vIsPlayerParent = true;
    public PlayerLinkType vPlayerLinkType;
    /// <summary>
    /// When true, Show ignores the global effect setting.
    /// </summary>
    public bool vIsEffectOffForbidden;
    /// <summary>
    /// Resolved into aSubFxAssetKeys by OnNewFx. An invalid info leaves its slot at the default
    /// value.
    /// </summary>
    public AssetInfo[] vSubFxAssetInfos;
    public AssetKey[] aSubFxAssetKeys;

    /// <summary>
    /// Looked up lazily on the first UpdateTile call.
    /// </summary>
    private TileAnimationParticle mTileAnimationParticle;

    public StageFxManager aManager
    {
        get;
        private set;
    }

    public AssetKey aAssetKey
    {
        get;
        private set;
    }

    public Transform aTransform
    {
        get;
        private set;
    }

    public Transform aVfxTransform
    {
        get;
        private set;
    }

    /// <summary>
    /// Created once in OnNewFx, with this effect as its value.
    /// </summary>
    public LinkedListNode<StageFx> aUpdateNode
    {
        get;
        private set;
    }

    /// <summary>
    /// Reset to 0 by OnCreateFx.
    /// </summary>
    public float aLifeTime
    {
        get;
        set;
    }

    private void Awake()
    {
        if (vVfxPrefab == null)
        {
            Debug.LogError("vVfxPrefab is empty - " + this);
        }
    }

    public virtual void OnNewFx(StageFxManager pManager, AssetKey pAssetKey)
    {
        aManager = pManager;
        aAssetKey = pAssetKey;

        // aTransform must be set before the visual is parented under it.
        ValidateTransform();

        GameObject lGameObject = Instantiate(vVfxPrefab);
        aVfxTransform = lGameObject.transform;
        aVfxTransform.parent = aTransform;
        aVfxTransform.localPosition = Vector3.zero;

        aUpdateNode = new LinkedListNode<StageFx>(this);

        aSubFxAssetKeys = new AssetKey[vSubFxAssetInfos.Length];

        for (int tmpI = 0; tmpI < vSubFxAssetInfos.Length; tmpI++)
        {
            if (vSubFxAssetInfos[tmpI].CheckValid())
            {
                aSubFxAssetKeys[tmpI] = aManager.ValidateFxAssetKey(vSubFxAssetInfos[tmpI], false);
            }
        }
    }

    public virtual void OnCreateFx(Vector3 pSpawnPosition, Transform pParentTransform)
    {
        // The position is set before parenting, so the world spawn position is kept. Rotation is
        // reset only for effects that do not face the camera.
        aTransform.position = pSpawnPosition;
        aTransform.parent = pParentTransform;
        aLifeTime = 0;

        if (!vIsFacingCamera)
        {
            aTransform.localRotation = Quaternion.identity;
        }
    }

    public virtual void OnDestroyFx()
    {
    }

    public void Destroy()
    {
        // The manager decides what happens to this effect.
        aManager.DestroyFx(this);
    }

    public void ValidateTransform()
    {
        if (aTransform == null)
        {
            aTransform = transform;
        }
    }

    public void UpdateCameraOffset(Transform pCameraTransform, Vector3 pOffsetNormalVector)
    {
        // Example: with vCameraOffset 0.5 and an offset vector of (0,0,-1), the visual sits 0.5
        // units behind the root on z.
        if (vIsFacingCamera)
        {
            aVfxTransform.rotation = pCameraTransform.rotation;
        }

        aVfxTransform.position = aTransform.position + pOffsetNormalVector * vCameraOffset;
    }

    public virtual void UpdateTile(int pTileIdx)
    {
        // Logs an error when no TileAnimationParticle is found, but the UpdateTile call still
        // follows.
        if (mTileAnimationParticle == null)
        {
            _ValidateTileAnimationParticle();
        }

        mTileAnimationParticle.UpdateTile(pTileIdx);
    }

    public void Show(bool pIsShow)
    {
        // Example: when effects are turned off globally and vIsEffectOffForbidden is false,
        // Show(true) still hides the effect. SetActive is called only when the state changes.
        bool lIsActiveInHierarchy = pIsShow && (vIsEffectOffForbidden || GameManager.main.aIsEffectOn);

        if (gameObject.activeInHierarchy != lIsActiveInHierarchy)
        {
            gameObject.SetActive(lIsActiveInHierarchy);
        }
    }

    private void _ValidateTileAnimationParticle()
    {
        mTileAnimationParticle = aVfxTransform.GetComponent<TileAnimationParticle>();

        if(mTileAnimationParticle == null)
        {
            Debug.LogError("can't find TileAnimationParticle - " + this);
        }
    }

    public enum PlayerLinkType
    {
        Center,
        CenterStack,
        Head,
        Foots,
        LinkPoint,
        Trail,
        None,
        Chest
    }
}
