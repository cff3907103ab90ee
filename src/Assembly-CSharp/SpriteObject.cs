/*
 * Drives a tk2d sprite animator as a directional billboard: it picks the clip of the current
 * action whose facing matches the sprite's yaw relative to the camera yaw, places the sprite at a
 * pivot plus offsets, and turns it toward the camera. Awake loads the SpriteLib, adds the sprite
 * and animator when absent, and activates. UpdateChange(mask) recomputes action, camera, pivot and
 * direction state and applies only what changed. A coroutine calls UpdateChange(Camera) every
 * frame while vIsUpdateCameraRotation is set. A pivot SpriteObject is activated first, so its flip
 * and global direction are ready before this one reads them.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteObject : MonoBehaviour
{
    public const string cNullShader = "Hidden/InternalErrorShader";

    /// <summary>
    /// In edit mode, Awake looks up or adds the sprite components only when this is true; in play
    /// mode they are always set up.
    /// </summary>
    public bool vIsLoadSpriteInEditor = true;
    public SpriteLib vSpriteLib;
    public tk2dSpriteAnimator vSpriteAnimator;
    /// <summary>
    /// Index into vSpriteLib.vActions; a negative value leaves the current action untouched in
    /// UpdateChange.
    /// </summary>
    public int vActionIdx;    

    public Transform vPivotTransform;
    public SpriteObject vPivotSpriteObject;
    /// <summary>
    /// Added to the pivot position, rotated by the pivot's rotation, or by the pivot sprite's
    /// global direction with x mirrored while that sprite is flipped.
    /// </summary>
    public Vector3 vPivotOffset = Vector3.zero;
    /// <summary>
    /// When true and a pivot exists, vDirectionY is added to the pivot's yaw; otherwise it is used
    /// as an absolute yaw.
    /// </summary>
    public bool vIsLocalDirection = true;

    public Transform vCameraTransform;
    /// <summary>
    /// Distance along the camera's forward axis added to the sprite position; it only takes effect
    /// when vPivotTransform is set.
    /// </summary>
    public float vViewOffset;
    public float vDirectionY;

    public bool vIsUpdateCameraRotation;
    public BillboardType vBillboardType;

    /// <summary>
    /// Each entry's local x scale sign is set to match the current clip's flip, the same way as the
    /// sprite transform.
    /// </summary>
    public Transform[] vUnflippableChilds;

    public enum UpdateMask
    {
        None = 0,
        Action = 1,
        Pivot = 1 << 1,
        Camera = 1 << 2,
        Direction = 1 << 3,

        /// <summary>
        /// Sets the low 16 bits, so it includes every flag defined above.
        /// </summary>
        All = (1 << 16) - 1,
    }
    public enum BillboardType
    {
        /// <summary>
        /// TowardCamera copies the full camera rotation; the other two keep only camera yaw, and
        /// YAxisCameraPitchCorrection also stretches height by pitch in play mode.
        /// </summary>
        TowardCamera, YAxis, YAxisCameraPitchCorrection,
    }

// variables ///////////////////////////////////////////////////////////////////////////////////

    // internal variables 
    bool mIsActivated;
    bool mIsStarted;

    Transform mSpriteTransform;

    SpriteLib.Action mCurrentAction;
    Vector3 mCurrentViewOffset;
    /// <summary>
    /// World yaw the sprite faces; the local value below is the chosen clip's yaw, and the global
    /// one adds camera yaw to it and is read by SpriteObjects that use this one as their pivot.
    /// </summary>
    float mCurrentSpriteDirectionY;
    float mCurrentLocalDirectionY;
    float mCurrentGlobalDirectionY;
    /// <summary>
    /// Gray is 0.5 per channel, which the non-additive tone path doubles to 1.0, so the sprite
    /// starts untinted.
    /// </summary>
    Color mToneColor = Color.gray;
    float mAlpha = 1.0f;
    /// <summary>
    /// Index into the current action's vDirectionClips; the clip is replayed only when this changes
    /// or the action is new.
    /// </summary>
    int mCurrentSpriteDirectionId;
    float mCurrentPivotDirectionY;
    Vector3 mCurrentCameraDirectionAngles;

    bool mIsFlipped;
    /// <summary>
    /// Copy of vPivotOffset reset on activation; only its x is rewritten afterwards, to mirror the
    /// pivot sprite's flip.
    /// </summary>
    Vector3 mFlippingPivotOffset;

    bool mIsYAxisCameraPitchCorrection;
    /// <summary>
    /// Captured once before any correction, so repeated corrections scale from the original value
    /// and do not compound.
    /// </summary>
    Vector3 mCameraPitchCorrectionBaseScale;
    /// <summary>
    /// True while the camera coroutine runs, so EnableUpdateCameraRotation does not start a second
    /// one.
    /// </summary>
    bool mIsUpdatingCameraRotation;

// public methods /////////////////////////////////////////////////////////////////////////////

    public float aSpriteDirectionY
    {
        get { return mCurrentSpriteDirectionY; }
    }
    public float aLocalDirectionY
    {
        get { return mCurrentLocalDirectionY; }
    }
    public float aGlobalDirectionY
    {
        get { return mCurrentGlobalDirectionY; }
    }
    public Color aToneColor
    { 
        get { return mToneColor; }
        set
        {
            mToneColor = value;            
            // Additive tone uses the color as given; otherwise each channel is doubled, e.g. 0.5
            // becomes 1.0. Alpha always comes from mAlpha.
            if( vSpriteLib.aIsAddTone )
            {
                vSpriteAnimator.Sprite.color = new Color(mToneColor.r, mToneColor.g, mToneColor.b, mAlpha); 
            }
            else
            {
                vSpriteAnimator.Sprite.color = new Color(mToneColor.r * 2.0f, mToneColor.g * 2.0f, mToneColor.b * 2.0f, mAlpha);
            }
        }
    }
    public float aAlpha
    {
        get { return mAlpha; }
        set
        {
            mAlpha = value;

            // Starts from the sprite's current color so the tone channels are kept and only alpha
            // changes.
            Color color = vSpriteAnimator.Sprite.color;
            color.a = value;            
            vSpriteAnimator.Sprite.color = color;
        }
    }
    public bool aIsFlipped
    {
        get { return mIsFlipped; }
    }

// private methods /////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        if (vSpriteLib == null)
        {
            Debug.LogError("vSpriteLib is empty" + this);
        }
        // Loaded before vSpriteAnimation and vActions are read below.
        vSpriteLib.Load();

        if (Application.isPlaying || vIsLoadSpriteInEditor)
        {
            if (vSpriteAnimator == null)
            {
                tk2dSprite sprite = GetComponent<tk2dSprite>();
                if (sprite == null)
                {
                    // The new sprite takes its collection from frame 0 of clip 0, so the library
                    // needs at least one clip with one frame.
                    tk2dSpriteAnimationClip clip = vSpriteLib.vSpriteAnimation.clips[0];
                    tk2dSpriteCollectionData spriteCollection = clip.frames[0].spriteCollection;
                    sprite = tk2dSprite.AddComponent<tk2dSprite>(gameObject, spriteCollection, 0);
                }

                vSpriteAnimator = GetComponent<tk2dSpriteAnimator>();
                if (vSpriteAnimator == null)
                {
                    vSpriteAnimator = tk2dSpriteAnimator.AddComponent(gameObject, vSpriteLib.vSpriteAnimation, 0);
                }
            }

            // The mismatch is only logged; nothing is replaced.
            if (vSpriteLib.vSpriteAnimation != vSpriteAnimator.Library)
            {
                Debug.LogError("vSpriteAnimator mismatch: vSpriteLib.vSpriteAnimation=" + vSpriteLib.vSpriteAnimation + " vSpriteAnimator.Library=" + vSpriteAnimator.Library + " - " + transform.parent);
            }
        }

        if (vSpriteAnimator != null)
        {
            // All positioning, rotation, scaling and flipping acts on the animator's transform,
            // which may belong to another object than this one.
            mSpriteTransform = vSpriteAnimator.transform;
        }

        // Pitch correction is enabled only in play mode, and the base scale is read here before
        // any stretching.
        if (vBillboardType == BillboardType.YAxisCameraPitchCorrection && Application.isPlaying)
        {
            mIsYAxisCameraPitchCorrection = true;
            mCameraPitchCorrectionBaseScale = mSpriteTransform.localScale;
        }
        else
        {
            mIsYAxisCameraPitchCorrection = false;
        }

        if (vCameraTransform == null)
        {
            vCameraTransform = Camera.main.transform;
        }

        // Awake activates right away; OnEnable reactivates only after Start, so after a
        // disable/enable cycle the object is set up again.
        mIsActivated = false;
        mIsStarted = false;
        mIsUpdatingCameraRotation = false;

        
        _Activate();
    }

    void Start()
    {
        mIsStarted = true;
    }

    void OnEnable()
    {
        if (mIsStarted)
        {
            _Activate();            
        }
    }

    void OnDisable()
    {
        mIsUpdatingCameraRotation = false;
        // Clearing this lets the next OnEnable run _Activate fully again.
        mIsActivated = false;
    }

    public void PauseAnimation()
    {
        vSpriteAnimator.Pause();
    }

    public void ResumeAnimation()
    {
        vSpriteAnimator.Resume();
    }

    /// <summary>
    /// Steps run in dependency order: action, camera and pivot angles first, then sprite yaw, then
    /// direction index, then clip, position and rotation. Camera or Pivot bits force a direction
    /// recompute, and a changed direction index replays the clip and, with a pivot, repositions the
    /// sprite.
    /// </summary>
    public void UpdateChange( UpdateMask pUpdateMask)
    {
        bool isUpdateAction = false;
        bool isNewAction = false;
        bool isUpdatePivotPosition = false;
        bool isUpdateCameraRotation = false;
        bool isUpdateSpriteDirection = false;
        

        // update action
        if ((pUpdateMask & UpdateMask.Action) == UpdateMask.Action && vActionIdx >= 0)
        {
            SpriteLib.Action action = vSpriteLib.vActions[vActionIdx];
            // Casting to object forces a reference comparison, so only a different Action instance
            // counts as a new action.
            if ((System.Object)mCurrentAction != (System.Object)action)
            {
                mCurrentAction = action;
                isUpdateAction = true;
                isNewAction = true;
            }
        }

        // update camera
        if ((pUpdateMask & UpdateMask.Camera) == UpdateMask.Camera)
        {
            if (vViewOffset != 0.0f && vPivotTransform != null)
            {
                // Offset along the camera's local forward, e.g. vViewOffset 0.5 with an unrotated
                // camera gives (0, 0, 0.5).
                mCurrentViewOffset = vCameraTransform.rotation * (new Vector3(0, 0, vViewOffset));
                isUpdatePivotPosition = true;
            }

            mCurrentCameraDirectionAngles = vCameraTransform.rotation.eulerAngles;

            isUpdateCameraRotation = true;
            isUpdateSpriteDirection = true;
        }

        // update pivot
        if ((pUpdateMask & UpdateMask.Pivot) == UpdateMask.Pivot && vPivotTransform != null)
        {
            mCurrentPivotDirectionY = vPivotTransform.rotation.eulerAngles.y;

            isUpdatePivotPosition = true;
            isUpdateCameraRotation = true;
            isUpdateSpriteDirection = true;
        }

        // update sprite direction
        if (isUpdateSpriteDirection || (pUpdateMask & UpdateMask.Direction) == UpdateMask.Direction)
        {
            if (vIsLocalDirection && vPivotTransform != null)
            {
                mCurrentSpriteDirectionY = mCurrentPivotDirectionY + vDirectionY;
            }
            else
            {
                mCurrentSpriteDirectionY = vDirectionY;
            }
            isUpdateSpriteDirection = true;
        }

        // update direction id
        if (isUpdateSpriteDirection)
        {
            // Uses sprite yaw minus camera yaw, e.g. sprite 90 and camera 30 ask for the clip
            // facing 60 degrees.
            int directionDirId = mCurrentAction.GetDirectionIndex(mCurrentSpriteDirectionY - mCurrentCameraDirectionAngles.y);
            if (mCurrentSpriteDirectionId != directionDirId)
            {
                mCurrentSpriteDirectionId = directionDirId;
                if (vPivotTransform != null)
                {
                    isUpdatePivotPosition = true;
                }
                isUpdateAction = true;
            }
        }

        // apply change
        if (isUpdateAction)
        {
            SpriteLib.ActionClip clip = mCurrentAction.vDirectionClips[mCurrentSpriteDirectionId];
            _SetActionClip(clip, isNewAction);
            
            mCurrentLocalDirectionY = clip.aDirectionY;            
            // Example: clip yaw 45 with camera yaw 30 gives 75.
            mCurrentGlobalDirectionY = mCurrentLocalDirectionY + mCurrentCameraDirectionAngles.y;
        }

        
        // set pivot position
        if (isUpdatePivotPosition)
        {
            Vector3 pivotPosition = vPivotTransform.position;

            if (vPivotSpriteObject != null)
            {
                // Only x is mirrored; y and z keep the values copied on activation.
                mFlippingPivotOffset.x = (vPivotSpriteObject.aIsFlipped) ? -vPivotOffset.x : vPivotOffset.x;

                // Rotates by the pivot sprite's displayed facing rather than the pivot transform,
                // so the attachment follows the chosen clip.
                pivotPosition += Quaternion.Euler(0, vPivotSpriteObject.mCurrentGlobalDirectionY, 0) * mFlippingPivotOffset;
            }
            else
            {
                pivotPosition += vPivotTransform.rotation * vPivotOffset;
            }


            if (vViewOffset != 0.0f)
            {
                pivotPosition += mCurrentViewOffset;
            }

            mSpriteTransform.position = pivotPosition;
        }
        
        if (isUpdateCameraRotation)
        {
            if (vBillboardType == BillboardType.TowardCamera)
            {
                mSpriteTransform.rotation = vCameraTransform.rotation;
            }
            else
            {                
                // Yaw only, so the sprite stays upright whatever the camera pitch.
                mSpriteTransform.rotation = Quaternion.Euler(0, mCurrentCameraDirectionAngles.y, 0);
            }

            if (mIsYAxisCameraPitchCorrection)
            {
                // Height is divided by cos(pitch): at 60 degrees cos is 0.5, so a base y scale of
                // 1 becomes 2.
                mSpriteTransform.localScale = new Vector3(mCameraPitchCorrectionBaseScale.x,
                                                          mCameraPitchCorrectionBaseScale.y / Mathf.Cos(mCurrentCameraDirectionAngles.x * Mathf.Deg2Rad),
                                                          mCameraPitchCorrectionBaseScale.z);
            }
        }
        

    }

    public void AddUnflippableChild(Transform pUnflippableChild, int pMaxChild)
    {
        // New length is the larger of count plus one and pMaxChild: a null array with pMaxChild 4
        // gives length 4 with the child at 0; a length-4 array then gives length 5 with the child
        // at 4, leaving any padded null slots as they are.
        int newArrayLength = Mathf.Max((vUnflippableChilds == null ? 0 : vUnflippableChilds.Length) + 1, pMaxChild);

        if (vUnflippableChilds == null)
        {
            vUnflippableChilds = new Transform[ newArrayLength];

            vUnflippableChilds[0] = pUnflippableChild;
        }
        else
        {
            Transform[] orgChilds = vUnflippableChilds;
            vUnflippableChilds = new Transform[newArrayLength];

            for (int i = 0; i < orgChilds.Length; ++i )
            {
                vUnflippableChilds[i] = orgChilds[i];
            }
            vUnflippableChilds[orgChilds.Length] = pUnflippableChild;
        }
    }


    public void EnableUpdateCameraRotation(bool pIsUpdateCameraRotation)
    {
        // Turning this off lets a running coroutine finish after its next update.
        vIsUpdateCameraRotation = pIsUpdateCameraRotation;

        if (vIsUpdateCameraRotation && !mIsUpdatingCameraRotation)
        {
            StartCoroutine(_UpdateCameraRotation());
        }
    }

    void _Activate()
    {
        // Guard so Awake, OnEnable and pivot-driven calls activate only once per enable.
        if (mIsActivated)
        {
            return;
        }

        mIsFlipped = false;
        mFlippingPivotOffset = vPivotOffset;

        // SpriteAnimator must not be empty
        if (vSpriteAnimator != null)
        {
            aToneColor = mToneColor;
            
            // pivot object must be activated
            if (vPivotSpriteObject != null && vPivotSpriteObject.mIsActivated == false)
            {
                // The pivot sprite's flip and global direction must be set before UpdateChange
                // reads them for the pivot offset.
                vPivotSpriteObject._Activate();
            }

            // Applies everything once so the sprite is placed and playing before the first frame.
            UpdateChange(UpdateMask.All);
        }

        mIsActivated = true;

        // The coroutine is started only when an animator exists, since every update touches it.
        if (vSpriteAnimator != null && vIsUpdateCameraRotation)
        {
            StartCoroutine(_UpdateCameraRotation());
        }
    }

    IEnumerator _UpdateCameraRotation()
    {
        Debug.Log("_UpdateCameraRotation() - " + this );

        mIsUpdatingCameraRotation = true;
        // First yield skips the current frame, which already got a full update from _Activate.
        yield return null;
        
        while( true)
        {
            UpdateChange(UpdateMask.Camera);
            
            // Checked after the update, so one last camera update runs after the flag is turned
            // off.
            if (!vIsUpdateCameraRotation)
            {
                mIsUpdatingCameraRotation = false;
                yield break;
            }
            yield return null;
        }
    }

    void _SetActionClip(SpriteLib.ActionClip pActionClip, bool pSetNewAction)
    {
        mIsFlipped = pActionClip.vIsFlipped;

        // Set new flip setting
        if (mIsFlipped == false)
        {
            // The sign of x is checked before negating, so repeated calls with the same flip
            // setting do not toggle the scale.
            if (mSpriteTransform.localScale.x < 0)
            {
                mSpriteTransform.localScale = new Vector3(-mSpriteTransform.localScale.x, mSpriteTransform.localScale.y, mSpriteTransform.localScale.z);
            }

            if (vUnflippableChilds != null)
            {
                for (int childIdx = 0; childIdx < vUnflippableChilds.Length; ++childIdx)
                {
                    if (vUnflippableChilds[childIdx] != null && vUnflippableChilds[childIdx].localScale.x < 0)
                    {
                        vUnflippableChilds[childIdx].localScale = new Vector3(-vUnflippableChilds[childIdx].localScale.x, vUnflippableChilds[childIdx].localScale.y, vUnflippableChilds[childIdx].localScale.z);
                    }
                }
            }
        }
        else
        {
            if (mSpriteTransform.localScale.x > 0)
            {
                mSpriteTransform.localScale = new Vector3(-mSpriteTransform.localScale.x, mSpriteTransform.localScale.y, mSpriteTransform.localScale.z);
            }

            if (vUnflippableChilds != null)
            {
                for (int childIdx = 0; childIdx < vUnflippableChilds.Length; ++childIdx)
                {
                    if (vUnflippableChilds[childIdx] != null && vUnflippableChilds[childIdx].localScale.x > 0)
                    {
                        vUnflippableChilds[childIdx].localScale = new Vector3(-vUnflippableChilds[childIdx].localScale.x, vUnflippableChilds[childIdx].localScale.y, vUnflippableChilds[childIdx].localScale.z);
                    }
                }
            }
        }
                
        // Set animation
        float startTime = (pSetNewAction || !vSpriteAnimator.Playing) ? 0.0f : vSpriteAnimator.ClipTimeSeconds;

        vSpriteAnimator.Play( pActionClip.aAnimationClip, startTime, tk2dSpriteAnimator.DefaultFps);
    }
}
