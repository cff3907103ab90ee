/*
 * Drives the stage camera. UpdateScrollView follows a play height one way only, moving the map
 * layers and side objects to the camera's height. SetEventCamera and ResetEventCamera blend the
 * camera toward or away from an event pose by driving mEventCameraFactor between 0 and 1, and
 * Update applies that blend every frame. mActiveCameraPosition and mActiveCameraRotation hold the
 * scroll pose across the blend. SelectScrollCamera must run before other calls because it sets
 * aCameraTransform, and Awake calls it. ScaleView shifts the view for screens narrower than the
 * base aspect ratio.
 */
using UnityEngine;
using System.Collections;

public class StageView : MonoBehaviour
{
  // === Variables === //
  public Stage vStage;
  public StageScrollCamera vScrollCamera;
  /// <summary>
  /// Added to the requested height before comparing or moving the camera.
  /// </summary>
  public float vControlViewHeightOffset = 0.0f;
  /// <summary>
  /// Objects whose world y is pinned to the scroll camera height.
  /// </summary>
  public Transform[] vScrollObjects;
  public StageFading vPlayerSkillFading;
  public StageFading vOpponentSkillFading;

  /// <summary>
  /// Objects whose world z is restored after ScaleView moves this view.
  /// </summary>
  public Transform[] vStaticDepthObjects;
  public Slate.DirectorCameraManager vDirectorCameraManager;

  public ShakeObject vGameCameraShakeObject;
  public ShakeObject vDirectorCameraShakeObject;

  // === Properties === //
  public Camera aMainCamera { get; private set; }
  public Transform aCameraTransform { get; private set; }

  /// <summary>
  /// Starting camera height; normal scrolling never takes the camera below it.
  /// </summary>
  public float aScrollHeight { get; private set; }
  public float aViewAreaTop { get; private set; }
  public float aViewAreaBottom { get; private set; }
  public bool aIsFadeOut { get; private set; }

  /// <summary>
  /// Last camera y used for the map scroll. MinValue makes the first UpdateScrollView always
  /// scroll.
  /// </summary>
  private float mLastUpdateViewY;

  private Vector3 mActiveCameraPosition;
  private Quaternion mActiveCameraRotation;

  private Vector3 mEventCameraPosition;
  private Quaternion mEventCameraRotation;

  private Transform mEventCameraParent;
  private Transform mEventCameraPositionRoot;
  private Transform mEventCameraDirectionRoot;
  /// <summary>
  /// At 0 only the scroll pose is used, at 1 only the event pose, and in between the two are
  /// blended.
  /// </summary>
  private float mEventCameraFactor;

  private float[] mStaticDepthObjectDepths;


  // Scroll Platform 을 Camera Position.y 의 몇 배를 이동시킬 것인지?
  public float vPlatformScrollViewOffset = 1.6f;

  // Scroll Background Layer 를 몇 배를 이동시킬 것인지? 인덱스 작을수록 앞
  public float[] vLayerScrollViewOffsets = new float[] { 1.6f, 0.0f, 3.0f };

  // ScrollView 처리할 Screen Area
  public float vViewAreaTopOffset = 1.0f;
  public float vViewAreaBottomOffset = -1.0f;

  // ScrollView 추종 속도
  public float vScrollViewApproachSpeed = 0.5f;




  /// <summary>
  /// Width divided by height, so 0.5625 is a 9:16 portrait screen; anything as wide or wider is
  /// left unscaled.
  /// </summary>
  public float vBaseAspectRatio = 0.5625f;

  /// <summary>
  /// Aspect ratio at which the full vScalePositionOffset applies.
  /// </summary>
  public float vScaleAspectRatio = 0.5f;

  public Vector3 vScalePositionOffset = new Vector3(0.0f, 0.14f, -0.35f);

  public enum FadingScreen
  {
    PlayerSkill,
    OpponentSkill,
  }


  public enum ScrollDirection
  {
    Up,
    Down,
  }


  // === MonoBehaviour Methods === //
  private void Awake()
  {
    if(vStage == null)
    {
      Debug.LogError("vStage is empty - " + this);
    }

    if(vScrollCamera == null)
    {
      Debug.LogError("vScrollCamera is empty - " + this);
    }

    // Each block layer needs its own scroll multiplier.
    if(vLayerScrollViewOffsets.Length != GameConfig.get.aBlockLayerCount)
    {
      Debug.LogError("vLayerScrollViewOffsets.Length mismatch - " + this);
    }

    if(vPlayerSkillFading == null)
    {
      Debug.LogError("vPlayerSkillFading is empty - " + this);
    }

    if(vOpponentSkillFading == null)
    {
      Debug.LogError("vOpponentSkillFading is empty - " + this);
    }

    vPlayerSkillFading.gameObject.SetActive(false);
    vOpponentSkillFading.gameObject.SetActive(false);

    if(vDirectorCameraManager == null)
    {
      Debug.LogError("vDirectorCameraManager is empty - " + this);
    }

    if(vGameCameraShakeObject == null)
    {
      Debug.LogError("vGameCameraShakeObject is empty - " + this);
    }
    if(vDirectorCameraShakeObject == null)
    {
      Debug.LogError("vDirectorCameraShakeObject is empty - " + this);
    }


    vScrollCamera.ValidateTransform();

    aScrollHeight = vScrollCamera.aTransform.position.y;
    mLastUpdateViewY = float.MinValue;
    aIsFadeOut = false;

    // Depths are captured before Start's ScaleView moves this transform, so ScaleView can put them
    // back.
    mStaticDepthObjectDepths = new float[vStaticDepthObjects.Length];
    for(int iObject=0; iObject<vStaticDepthObjects.Length; iObject++)
    {
      if(vStaticDepthObjects[iObject] != null)
      {
        mStaticDepthObjectDepths[iObject] = vStaticDepthObjects[iObject].position.z;
      }
    }

    SelectScrollCamera();
    _UpdateViewArea();
  }

  void Start()
  {
    ScaleView();
  }

  private void Update()
  {
    // Idle until an event camera starts blending.
    if(mEventCameraFactor == 0.0f)
    {
      return;
    }

    // The event pose is the position root's offset from the parent, rotated by the parent's
    // inverse rotation and added back to the parent's position. The camera looks from the position
    // root toward the direction root.
    Quaternion lParentInverseRotation = Quaternion.Inverse(mEventCameraParent.rotation);
    Vector3 lLookPosition = mEventCameraPositionRoot.position - mEventCameraParent.position;
    mEventCameraPosition = mEventCameraParent.position + (lParentInverseRotation * lLookPosition);

    Quaternion lLookRotation = Quaternion.LookRotation(mEventCameraDirectionRoot.position - mEventCameraPositionRoot.position);
    mEventCameraRotation = lParentInverseRotation * lLookRotation;

    // At exactly 1 the event pose is applied without blending.
    if (mEventCameraFactor == 1.0f)
    {
      aCameraTransform.position = mEventCameraPosition;
      aCameraTransform.rotation = mEventCameraRotation;
    }
    else
    {
      aCameraTransform.position = Vector3.Lerp(mActiveCameraPosition, mEventCameraPosition, mEventCameraFactor);
      aCameraTransform.rotation = Quaternion.Slerp(mActiveCameraRotation, mEventCameraRotation, mEventCameraFactor);
    }
  }


  // === Methods === //
  public void ScaleView()
  {
    float lAspectRatio = (float)Screen.width / (float)Screen.height; 

    if(lAspectRatio >= vBaseAspectRatio)
    {
      return;
    }

    // A 1080x2160 screen (0.5) gives (0.5625-0.5)/0.0625 = 1. Narrower screens give factors above
    // 1, which Vector3.Lerp clamps to the full offset.
    float lLerpFactor =  (vBaseAspectRatio - lAspectRatio) / (vBaseAspectRatio - vScaleAspectRatio);
    Debug.Log("lLerpFactor=" + lLerpFactor);

    Vector3 lNewPosition = Vector3.Lerp(Vector3.zero, vScalePositionOffset, lLerpFactor);

    transform.localPosition += lNewPosition;

    // Objects moved along with this view get their original world z back, so only x and y follow
    // the shift.
    for(int iObject=0; iObject < vStaticDepthObjects.Length; iObject++)
    {
      if(vStaticDepthObjects[iObject] != null)
      {
        Vector3 lObjectPosition = vStaticDepthObjects[iObject].position;
        lObjectPosition.z = mStaticDepthObjectDepths[iObject]; 
        vStaticDepthObjects[iObject].position = lObjectPosition;
      }
    }

    // The director camera gets the same offset.
    vDirectorCameraManager.aEventCameraOffset = lNewPosition;
  }


  public void SelectScrollCamera()
  {
    aMainCamera = vScrollCamera.vMainCamera;
    aCameraTransform = vScrollCamera.transform;

    // The current pose becomes both the scroll pose and the event pose, and factor 0 leaves Update
    // idle.
    mActiveCameraPosition = aCameraTransform.position;
    mActiveCameraRotation = aCameraTransform.rotation;

    mEventCameraPosition = mActiveCameraPosition;
    mEventCameraRotation = mActiveCameraRotation;
    mEventCameraFactor = 0.0f;
  }


  public void UpdateScrollView(float pUpdateViewY, ScrollDirection pScrollDirection, bool pIsReset = false)
  {
    float lScrollHeight = pUpdateViewY;

    if(mEventCameraFactor == 0.0f)
    {
      bool lIsOverView;
      if(pScrollDirection == ScrollDirection.Up)
      {
        // Going up, the camera moves only when it is below the target; going down, only when it is
        // above. Camera at 10 with target 12 and offset 0, going up, moves to 12.
        lIsOverView = (aCameraTransform.position.y < (lScrollHeight + vControlViewHeightOffset));
      }
      else
      {
        lIsOverView = (aCameraTransform.position.y > (lScrollHeight + vControlViewHeightOffset));
      }

      if(lIsOverView || pIsReset)
      {
        Vector3 lViewPosition = aCameraTransform.position;
        // Clamped to the start height, so a target of 3 with aScrollHeight 5 leaves the camera at
        // 5.
        lViewPosition.y = Mathf.Max(lScrollHeight + vControlViewHeightOffset, aScrollHeight);
        aCameraTransform.position = lViewPosition;
      }

      mActiveCameraPosition = aCameraTransform.position;
    }
    else
    {
      // During an event only the stored scroll pose moves, and only upward. Update keeps the
      // actual camera on the blended pose.
      if((mActiveCameraPosition.y < (lScrollHeight + vControlViewHeightOffset)) || pIsReset)
      {
        Vector3 lViewPosition = mActiveCameraPosition;
        lViewPosition.y = lScrollHeight + vControlViewHeightOffset;
        mActiveCameraPosition = lViewPosition;
      }
    }

    // The view area uses the actual camera, which during an event is the blended pose.
    _UpdateViewArea();

    // Camera View 갱신이 되지 않았다면
    if(mLastUpdateViewY == mActiveCameraPosition.y)
    {
      return;
    }

    mLastUpdateViewY = mActiveCameraPosition.y;

    // The map scrolls platforms and each background layer by their own multipliers of the camera
    // height.
    vStage.vMap.UpdateScroll(mLastUpdateViewY, vPlatformScrollViewOffset, vLayerScrollViewOffsets);

    // Camera View 외의 Objects 제어
    for(int iObject = 0; iObject < vScrollObjects.Length; iObject++)
    {
      Vector3 lObjectPosition = vScrollObjects[iObject].position;
      lObjectPosition.y = mActiveCameraPosition.y;
      vScrollObjects[iObject].position = lObjectPosition;
    }
  }


  public void SetEventCamera(Transform pEventCameraParent, Transform pPositionRoot, Transform pDirectionRoot, float pSetTime)
  {
    StartCoroutine(_SetEventCamera(pEventCameraParent, pPositionRoot, pDirectionRoot, pSetTime));
  }

  public void ResetEventCamera(float pResetTime)
  {
    StartCoroutine(_ResetEventCamera(pResetTime));
  }

  public void Shake()
  {
    if (vGameCameraShakeObject.gameObject.activeInHierarchy == true)
    {
      vGameCameraShakeObject.Shake();
    }
    else if(vDirectorCameraShakeObject.gameObject.activeInHierarchy == true)
    {
      vDirectorCameraShakeObject.Shake();
    }
  }


  IEnumerator _SetEventCamera(Transform pEventCameraParent, Transform pEventCameraPositionRoot, Transform pEventCameraDirectionRoot, float pSetTime)
  {
    mEventCameraParent = pEventCameraParent;
    mEventCameraPositionRoot = pEventCameraPositionRoot;
    mEventCameraDirectionRoot = pEventCameraDirectionRoot;

    // The timer starts at the first frame's delta, so the first factor is nonzero. If pSetTime is
    // not more than that delta, the factor goes straight to 1.
    for(float lSetTimer = Time.deltaTime; lSetTimer < pSetTime; lSetTimer += Time.deltaTime)
    {
      mEventCameraFactor = lSetTimer / pSetTime;
      yield return null;
    }
    mEventCameraFactor = 1.0f;
  }
  IEnumerator _ResetEventCamera(float pResetTime)
  {
    for(float lResetTimer = Time.deltaTime; lResetTimer < pResetTime; lResetTimer += Time.deltaTime)
    {
      // Mirrors _SetEventCamera, then snaps the camera back to the stored scroll pose.
      mEventCameraFactor = 1.0f - (lResetTimer / pResetTime);
      yield return null;
    }
    mEventCameraFactor = 0.0f;
    aCameraTransform.position = mActiveCameraPosition;
    aCameraTransform.rotation = mActiveCameraRotation;
  }


  private void _UpdateViewArea()
  {
    // The area is measured from the actual camera height, using the configured top and bottom
    // offsets.
    aViewAreaTop = aCameraTransform.position.y + vViewAreaTopOffset;
    aViewAreaBottom = aCameraTransform.position.y + vViewAreaBottomOffset;
  }
}
