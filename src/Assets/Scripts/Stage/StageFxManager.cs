/*
 * Pools and drives stage effects. Each effect is taken from a per-asset-key stack or newly
 * instantiated, then placed under a player attachment root or the global root. Effects that need
 * per-frame work (a lifetime, a camera offset, camera facing or a rotation lock) are linked into
 * an update list that LateUpdate walks. DestroyFx unlinks an effect, pushes it back onto its key's
 * stack and deactivates it, so later create calls reuse it. Sub-effect keys are spawned
 * recursively with the same placement arguments. Awake builds every collection, so it must run
 * before any create or destroy call.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class StageFxManager : MonoBehaviour
{
  public Stage vStage;

  public Transform vGlobalFxRoot;
  public Transform vPreLoadingFxRoot;
  /// <summary>
  /// Number of LateUpdates a preloaded batch stays alive before going back to the pool. With 3, the
  /// index check reads 0, 1 and 2 and fails each time, then passes on the fourth LateUpdate when it
  /// reads 3.
  /// </summary>
  public int vPreLoadingFrameCount = 3;

  /// <summary>
  /// Free effects for each asset key. DestroyFx pushes onto these stacks and _AllocateFx pops from
  /// them.
  /// </summary>
  private Dictionary<AssetKey, Stack<StageFx>> mPoolingStackDictionary;
  /// <summary>
  /// Holds each effect's own aUpdateNode, so DestroyFx can unlink it directly without searching the
  /// list.
  /// </summary>
  private LinkedList<StageFx> mUpdateList;

  /// <summary>
  /// Effects created for preloading. They are pooled together once the frame count is reached.
  /// </summary>
  private List<StageFx> mPreLoadingFxList;
  private int mPreLoadingFrameIdx;



  #region [ PROPERTIES ]
  public StageView aView { get; private set; }
  #endregion



  #region [ MONOBEHAVIOUR ]
  void Awake()
  {
    if (vStage == null) Debug.LogError("vStage is empty - " + this);
    if (vPreLoadingFxRoot == null) Debug.LogError("vPreLoadingFxRoot is empty - " + this);

    aView = vStage.vView;
    mPoolingStackDictionary = new Dictionary<AssetKey, Stack<StageFx>>();
    mUpdateList = new LinkedList<StageFx>();
    mPreLoadingFxList = new List<StageFx>();
    mPreLoadingFrameIdx = 0;
  } // func : Awake()


  void LateUpdate()
  {
    // Rotates local -Z by the camera rotation, giving the camera's backward axis in world space.
    // Effects are pushed along it toward the camera.
    Vector3 lToCameraDirection = aView.aCameraTransform.rotation * new Vector3(0, 0, -1);
    LinkedListNode<StageFx> lStageFxListNode = mUpdateList.First;
    while (lStageFxListNode != null)
    {
      StageFx lStageFx = lStageFxListNode.Value;
      // Advances before any DestroyFx call, because DestroyFx removes the current node from
      // mUpdateList and would break the walk.
      lStageFxListNode = lStageFxListNode.Next;
      if (lStageFx.vDurationTime > 0)
      {
        lStageFx.aLifeTime += Time.deltaTime;
        // Lifetime grows by deltaTime. With a duration of 1.5, the effect is pooled on the first
        // frame its life exceeds 1.5 seconds, and the camera steps are skipped for it on that
        // frame.
        if (lStageFx.aLifeTime > lStageFx.vDurationTime)
        {
          DestroyFx(lStageFx);
          continue;
        }
      } // if : FX 수명이 있는 경우

      if (lStageFx.vCameraOffset != 0)
      {
        lStageFx.aVfxTransform.position = lStageFx.aTransform.position + lToCameraDirection * lStageFx.vCameraOffset;
      } // if : 카메라 기준 오프셋 사용
      // Facing the camera wins over rotation lock when both flags are set.
      if (lStageFx.vIsFacingCamera)
      {
        lStageFx.aVfxTransform.rotation = aView.aCameraTransform.rotation;
      } // if : 카메라를 바라보게
      else if (lStageFx.vIsRotationLock)
      {
        lStageFx.aVfxTransform.rotation = Quaternion.identity;
      } // if : 회전 고정

      // Called for every effect still in the list, whether or not it uses a camera offset.
      lStageFx.UpdateCameraOffset(aView.aCameraTransform, lToCameraDirection);
    } // loop : RemoveList를 순회한다.


    // '프리로딩 중지'
    if (mPreLoadingFxList.Count > 0)
    {
      if (mPreLoadingFrameIdx++ >= vPreLoadingFrameCount)
      {
        for (int i = 0; i < mPreLoadingFxList.Count; i++)
        {
          // Skips effects that are already inactive, such as those DestroyFx already pooled by
          // lifetime, so they are not pushed onto a stack twice.
          if (mPreLoadingFxList[i].gameObject.activeInHierarchy == true)
          {
            DestroyFx(mPreLoadingFxList[i]);
          }
        }
        mPreLoadingFxList.Clear();
      }
    }
  } // func : LateUpdate()
  #endregion



  #region [ PUBLIC METHODS ]
  /// <summary>
  /// Placement follows the effect's own link type. When vIsPlayerParent is false, the effect spawns
  /// at the player's root but is parented to the global root, so it does not follow the player.
  /// pFxLinkPointIdx is read only for LinkPoint and must index into vLinkPointRoots.
  /// </summary>
  public StageFx CreatePlayerFx(AssetKey pFxAssetKey, StagePlayer pPlayer, int pFxLinkPointIdx = 0)
  {
    StageFx lStageFx = _AllocateFx(pFxAssetKey);
    Vector3 lSpawnPosition;
    Transform lParentTransform;

    switch (lStageFx.vPlayerLinkType)
    {
      case StageFx.PlayerLinkType.Center:
      {
        lSpawnPosition = pPlayer.vCenterFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vCenterFxRoot : vGlobalFxRoot);
      }
      break;
      
      case StageFx.PlayerLinkType.CenterStack:
      {
        lSpawnPosition = pPlayer.vCenterStackFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vCenterStackFxRoot : vGlobalFxRoot);
      }
      break;

      case StageFx.PlayerLinkType.Head:
      {
        lSpawnPosition = pPlayer.vHeadFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vHeadFxRoot : vGlobalFxRoot);
      }
      break;

      case StageFx.PlayerLinkType.Foots:
      {
        lSpawnPosition = pPlayer.vFootsFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vFootsFxRoot : vGlobalFxRoot);
      }
      break;

      case StageFx.PlayerLinkType.Trail:
      {
        lSpawnPosition = pPlayer.vTrailFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vTrailFxRoot : vGlobalFxRoot);
      }
      break;

      case StageFx.PlayerLinkType.LinkPoint:
      {
        lSpawnPosition = pPlayer.vLinkPointRoots[pFxLinkPointIdx].position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vLinkPointRoots[pFxLinkPointIdx] : vGlobalFxRoot);
      }
      break;

      case StageFx.PlayerLinkType.Chest:
      {
        lSpawnPosition = pPlayer.vChestFxRoot.position;
        lParentTransform = ((lStageFx.vIsPlayerParent == true) ? pPlayer.vChestFxRoot : vGlobalFxRoot);
      }
      break;

      default:
      {
        // Link types without a case spawn at the player's own position under the global root.
        lSpawnPosition = pPlayer.aTransform.position;
        lParentTransform = vGlobalFxRoot;
      }
      break;
    } // switch vPlayerLinkType
    _CreateFx(lStageFx, lSpawnPosition, lParentTransform);


    // '서브 FX 생성'
    for (int i = 0; i < lStageFx.aSubFxAssetKeys.Length; i++)
    {
      if (lStageFx.aSubFxAssetKeys[i] != null)
      {
        // Each sub-effect recurses with the same player and link index but uses its own link type.
        // Only the top effect is returned.
        CreatePlayerFx(lStageFx.aSubFxAssetKeys[i], pPlayer, pFxLinkPointIdx);
      } // if : 서브 FX가 있는 경우
    } // loop : 하위 FX 생성


    return lStageFx;
  } // func : CreatePlayerFx()


  public StageFx CreateFx(AssetKey pFxAssetKey, Vector3 pSpawnPosition, Transform pParentTransform)
  {
    StageFx lStageFx = _AllocateFx(pFxAssetKey);
    // The given parent is used only if it is non-null and the effect allows parenting; otherwise
    // the global root is used.
    _CreateFx(lStageFx, pSpawnPosition, ((pParentTransform != null && lStageFx.vIsPlayerParent == true) ? pParentTransform : vGlobalFxRoot));


    // '서브 FX 생성'
    for (int i = 0; i < lStageFx.aSubFxAssetKeys.Length; i++)
    {
      if (lStageFx.aSubFxAssetKeys[i] != null)
      {
        CreateFx(lStageFx.aSubFxAssetKeys[i], pSpawnPosition, pParentTransform);
      } // if : 서브 FX가 있는 경우
    } // loop : 하위 FX 생성


    return lStageFx;
  } // func : CreateFx()


  public void DestroyFx(StageFx pStageFx)
  {
    // Rejects effects whose aManager is another manager, so they are not filed into this pool.
    if (pStageFx.aManager != this)
    {
      Debug.LogError("invalid fx - " + this);
      return;
    } // if : 유효하지 않는 경우

    // List is null when the effect never entered the update list or has already been removed from
    // it.
    if (pStageFx.aUpdateNode.List != null)
    {
      pStageFx.aUpdateNode.List.Remove(pStageFx.aUpdateNode);
    } // if : 등록된 경우

    Stack<StageFx> lStageFxStack;
    // A key's stack is created lazily the first time an effect of that key is returned.
    if (!mPoolingStackDictionary.TryGetValue(pStageFx.aAssetKey, out lStageFxStack))
    {
      lStageFxStack = new Stack<StageFx>();
      mPoolingStackDictionary.Add(pStageFx.aAssetKey, lStageFxStack);
    }
    lStageFxStack.Push(pStageFx);

    pStageFx.OnDestroyFx();
    pStageFx.gameObject.SetActive(false);
  } // func : DestroyFx()


  public AssetKey ValidateFxAssetKey(AssetInfo pFxAssetInfo, bool pPreLoading = false)
  {
    // With preloading, one instance is created now at the preload position. After
    // vPreLoadingFrameCount LateUpdates it goes to the pool, ready for the first real request.
    AssetKey lAssetKey = AssetManager.get.CreateAssetKey(pFxAssetInfo);
    if (pPreLoading == true)
    {
      mPreLoadingFxList.Add(CreateFx(lAssetKey, vPreLoadingFxRoot.position, vGlobalFxRoot));
    }
    return lAssetKey;
  } // func : ValidateFxAssetKey()
  #endregion



  #region [ PRIVATE METHODS ]
  private StageFx _AllocateFx(AssetKey pFxAssetKey)
  {
    StageFx lFx;
    Stack<StageFx> lStageFxStack;


    // '풀에서 꺼내거나 새로 생성'
    if (mPoolingStackDictionary.TryGetValue(pFxAssetKey, out lStageFxStack) == true && lStageFxStack.Count > 0)
    {
      lFx = lStageFxStack.Pop();
    } // if : 풀에서 꺼내는 경우
    else
    {
      // OnNewFx receives this manager and the key. DestroyFx later compares aManager with this and
      // files the effect under aAssetKey.
      lFx = AssetManager.get.InstantiateComponentObject<StageFx>(pFxAssetKey);
      lFx.OnNewFx(this, pFxAssetKey);
    } // else : 새로 생성


    lFx.Show(true);
    return lFx;
  } // func : _AllocateFx()

  
  private void _CreateFx(StageFx pStageFx, Vector3 pSpawnPosition, Transform pParentTransform)
  {
    pStageFx.OnCreateFx(pSpawnPosition, pParentTransform);
    // Uses the same four conditions LateUpdate handles. An effect with none of them never enters
    // the list and returns to the pool only through an explicit DestroyFx.
    if (pStageFx.vDurationTime > 0 || pStageFx.vCameraOffset != 0 || pStageFx.vIsFacingCamera == true || pStageFx.vIsRotationLock == true)
    {
      mUpdateList.AddLast(pStageFx.aUpdateNode);
    } // if : 업데이트 리스트에 넣어야 하는 경우
  } // func : _CreateFx()
  #endregion
} // class : StageFxManager
