/*
 * Turns a JumpMap's data lists (platforms, drop items and one block list per layer) into pooled
 * scene objects, keeping alive only the objects whose heights fall inside a window around the
 * current scroll position. Load clears the previous map, caches the new data lists and hooks the
 * JumpMap's item-destroy and spring-change delegates. After that, UpdateScroll computes integer
 * heights in thousandths and drives one StageMapLoadingCursor for platforms and one per block
 * layer; the cursors call back here to test, create or destroy the object at each index. Each
 * scene list mirrors its data list index for index, padded with nulls for unloaded entries.
 * Separately, Update scrolls the conveyor material textures and advances the roller rotations.
 */
using System.Collections.Generic;

using UnityEngine;

public class StageMap : MonoBehaviour
{
  /// <summary>
  /// Supplies vView.aScrollHeight, which sets the vertical offset of each block layer in
  /// UpdateScroll.
  /// </summary>
  public Stage vStage;

  public StageMapPlatformPool vPlatformPool;
  public Transform vPlatformRoot;
  public float vPlatformZ;

  public StageMapItemPool vItemPool;
  public Transform vItemRoot;
  public float vItemZ;

  public StageMapBlockPool vBlockPool;
  public float vBlockX = 1f;
  /// <summary>
  /// One parent per block layer; UpdateScroll moves each one every call to give that layer its own
  /// scroll speed.
  /// </summary>
  public Transform[] vBlockRoots;
  public float vBlockZ;

  public StageMapBottomFlame vBottomFlame;

  public StageMapRankingPanelManager vRankingPanelManager;

  /// <summary>
  /// These shared materials are copied in Awake, so the scrolled texture offsets change the copies
  /// and not the shared assets.
  /// </summary>
  public Material vLeftConveyerShareMaterial;
  public Material vRightConveyerShareMaterial;
  /// <summary>
  /// UV offset change per second for each conveyor, multiplied by Time.deltaTime each frame.
  /// </summary>
  public Vector2 vLeftConveyerMaterialScrollVector = new Vector2(-2f, 0f);
  public Vector2 vRightConveyerMaterialScrollVector = new Vector2(2f, 0f);
  public Vector3 vConveyerRollerRotationOffset = new Vector3(90f, 0f, 0f);
  /// <summary>
  /// Degrees per second added to mRollerRotationAngle; at -400 and a 0.02 s frame the angle moves
  /// by -8 degrees.
  /// </summary>
  public float vConveyerRollerRotationSpeed = -400f;
  public AudioSource vPlatformAudioSource;

  /// <summary>
  /// Cached from the loaded JumpMap; index i here matches slot i of aPlatformList.
  /// </summary>
  private List<JumpMapPlatform> mJumpMapPlatformList;
  private StageMapLoadingCursor mPlatformLoadingCursor;
  
  private List<JumpMapItem> aJumpMapItemList;
  
  private List<JumpMapBlock>[] aJumpMapBlockLists;
  private StageMapLoadingCursor[] mBlockLoadingCursors;

  /// <summary>
  /// When a set is present and updating, the conveyor offsets are written to its lerp materials
  /// instead of the instance material.
  /// </summary>
  private MaterialTransitionManager.MaterialTransitionSet mLeftConveyerMaterialTransitionSet;
  private MaterialTransitionManager.MaterialTransitionSet mRightConveyerMaterialTransitionSet;

  private float mRollerRotationAngle;
  private Quaternion mConveyerRollerRotationOffset;



  #region [ PUBLIC PROPERTIES ]
  public JumpMap aJumpMap { get; private set; }
  public Transform aTransform { get; private set; }
  /// <summary>
  /// A null slot means the data entry at that index has no live scene object.
  /// </summary>
  public List<StageMapPlatform> aPlatformList { get; private set; }
  public List<StageMapItem> aItemList { get; private set; }
  public List<StageMapBlock>[] aBlockLists { get; private set; }

  public Material aLeftConveyerMaterial { get; private set; }
  public Material aRightConveyerMaterial { get; private set; }
  public Quaternion aLeftConveyerRollerRotation { get; private set; }
  public Quaternion aRightConveyerRollerRotation { get; private set; }
  #endregion



  #region [ PUBLIC METHODS ]
  /// <summary>
  /// Missing references are only logged, so Awake goes on and any later use of a missing reference
  /// fails there instead.
  /// </summary>
  private void Awake()
  {
    if (vStage == null) Debug.LogError("vStage is empty - " + this);
    if (vPlatformPool == null) Debug.LogError("vPlatformPool is empty - " + this);
    if (vItemPool == null) Debug.LogError("vItemPool is empty - " + this);
    if (vBlockPool == null) Debug.LogError("vBlockPool is empty - " + this);
    if (vBlockRoots.Length != GameConfig.get.aBlockLayerCount) Debug.LogError("vBlockRoots.Length mismatch - " + this);
    if (vBottomFlame == null) Debug.LogError("vBottomFlame is empty - " + this);
    if (vRankingPanelManager == null) Debug.LogError("vRankingPanelManager is empty - " + this);
    if (vLeftConveyerShareMaterial == null) Debug.LogError("vLeftConveyerShareMaterial is empty - " + this);
    if (vRightConveyerShareMaterial == null) Debug.LogError("vRightConveyerShareMaterial is empty - " + this);
    if (vPlatformAudioSource == null) Debug.LogError("vPlatformAudioSource is empty - " + this);


    aTransform = gameObject.transform;

    aPlatformList = new List<StageMapPlatform>();
    // Platforms have a single height, so the same getter serves as both the minimum and maximum
    // height callback.
    mPlatformLoadingCursor = new StageMapLoadingCursor(
        _OnGetPlatformHeight,
        _OnGetPlatformHeight,
        _OnCheckPlatformList,
        _OnCreatePlatform,
        _OnDestroyPlatform
      );

    aItemList = new List<StageMapItem>();

    aBlockLists = new List<StageMapBlock>[GameConfig.get.aBlockLayerCount];
    mBlockLoadingCursors = new StageMapLoadingCursor[GameConfig.get.aBlockLayerCount];
    for (int i = 0; i < GameConfig.get.aBlockLayerCount; i++)
    {
      aBlockLists[i] = new List<StageMapBlock>();
      // Blocks span from aHeightY up to aHeightY plus the spec's block height, so they get
      // separate minimum and maximum getters.
      mBlockLoadingCursors[i] = new StageMapLoadingCursor(
          _OnGetBlockMinHeight,
          _OnGetBlockMaxHeight,
          _OnCheckBlockList,
          _OnCreateBlock,
          _OnDestroyBlock
        );
    } // loop : 맵 블럭 레이어

    aLeftConveyerMaterial= new Material(vLeftConveyerShareMaterial);
    aRightConveyerMaterial = new Material(vRightConveyerShareMaterial);

    mRollerRotationAngle = 0f;
    mConveyerRollerRotationOffset = Quaternion.Euler(vConveyerRollerRotationOffset);
  } // func : Awake()


  public void Update()
  {
    _UpdateConveryerState();
  } // fucn : Update()


  /// <summary>
  /// Must be called after Awake, and before any UpdateScroll, because UpdateScroll reads aJumpMap
  /// and the cached lists.
  /// </summary>
  public void Load(JumpMap pJumpMap)
  {
    // '기존 맵 정보를 리셋한다.'
    Reset();


    // '캐시 데이터를 세팅'
    aJumpMap = pJumpMap;
    mJumpMapPlatformList = pJumpMap.aPlatformList;
    aJumpMapItemList = pJumpMap.aItemList;
    aJumpMapBlockLists = pJumpMap.aBlockLists;
    // Lets the JumpMap remove a picked-up item and swap a platform for a spring while this map is
    // showing them.
    aJumpMap.aOnDestroyItemDelegate = _OnDestroyItem;
    aJumpMap.aOnChangeToSpringDelegate = _OnChangeToSpring;


    // '하단 불꽃 설정'
    vBottomFlame.Init(pJumpMap.aBottomFlame);


    // '랭킹 매니저 세팅'
    vRankingPanelManager.Init(
        GameManager.main.vRankingSimulator.aUserDataPool,
        GameManager.main.vRankingSimulator.aPlayerDataIdx
      );


    // '로딩 초기화'
    mPlatformLoadingCursor.Init(-1);
    for (int i = 0; i < GameConfig.get.aBlockLayerCount; i++)
    {
      mBlockLoadingCursors[i].Init(i);
    } // loop : 맵 블럭 레이어
  } // func : Load()


  /// <summary>
  /// Returns every live object to its pool and empties the scene lists; on the first Load the lists
  /// are empty and nothing happens. It sets aJumpMap to null, so a further Load is needed before
  /// UpdateScroll.
  /// </summary>
  public void Reset()
  {
    for (int i = 0; i < aPlatformList.Count; i++)
    {
      if (aPlatformList[i] != null)
      {
        // This also destroys the platform's drop item, so the item loop below may find that slot
        // already null.
        _OnDestroyPlatform(-1, i);
      } // if : 플랫폼이 생성된 경우
    } // loop : 플랫폼 리스트 순회
    aPlatformList.Clear();


    for (int i = 0; i < aItemList.Count; i++)
    {
      if (aItemList[i] != null)
      {
        _DestroyItem(i);
      } // if : 아이템이 생성된 경우
    } // loop : 아이템 리스트 순회
    aItemList.Clear();


    for (int i = 0; i < GameConfig.get.aBlockLayerCount; i++)
    {
      for (int j = 0; j < aBlockLists[i].Count; j++)
      {
        if (aBlockLists[i][j] != null)
        {
          _OnDestroyBlock(i, j);
        } // if : 블럭이 생성된 경우
      } // loop : 블럭 리스트 순회

      aBlockLists[i].Clear();
    } // loop : 맵 블럭 레이어


    aJumpMap = null;
  } // func : Reset()






  /// <summary>
  /// Heights become integers in thousandths, rounded up: a view at y 10.0 with a platform offset of
  /// 6 gives a window of 4000 to 16000.
  /// </summary>
  public void UpdateScroll(float pWorldScrollViewY, float pPlatformScrollViewOffset, float[] pLayerScrollViewOffsets)
  {
    // '플랫폼 개체들 로딩(로딩 높이는 0.001f 단위로 계산)'
    int lPlatformLoadingMinHeight = (int)Mathf.Ceil((pWorldScrollViewY - pPlatformScrollViewOffset) * 1000);
    int lPlatformLoadingMaxHeight = (int)Mathf.Ceil((pWorldScrollViewY + pPlatformScrollViewOffset) * 1000);

    // Construct runs first so that _ConstructObjectList can pad slots for newly added data before
    // the cursor indexes them.
    aJumpMap.Construct(lPlatformLoadingMaxHeight);
    _ConstructObjectList();
    mPlatformLoadingCursor.UpdateScroll(lPlatformLoadingMinHeight, lPlatformLoadingMaxHeight, mJumpMapPlatformList.Count - 1);


    // '블럭들 로딩'
    for (int i = 0; i < GameConfig.get.aBlockLayerCount; i++)
    {
      // Example with ratio 0.5 and aScrollHeight 20: the layer scroll height is 10. With view y 10
      // and layer offset 6, the window is (5 - 6 + 10) * 1000 = 9000 to 21000.
      float lBlockLayerScrollRatio = GameConfig.get.aBlockLayerScrollRatios[i];
      float lMinScrollOffset = -pLayerScrollViewOffsets[i];
      float lMaxScrollOffset = pLayerScrollViewOffsets[i];
      float lBlockLayerScrollHeight = vStage.vView.aScrollHeight * (1f - lBlockLayerScrollRatio);
      int lBlockLoadingMinHeight = (int)Mathf.Ceil((pWorldScrollViewY * lBlockLayerScrollRatio + lMinScrollOffset + lBlockLayerScrollHeight) * 1000);
      int lBlockLoadingMaxHeight = (int)Mathf.Ceil((pWorldScrollViewY * lBlockLayerScrollRatio + lMaxScrollOffset + lBlockLayerScrollHeight) * 1000);

      mBlockLoadingCursors[i].UpdateScroll(lBlockLoadingMinHeight, lBlockLoadingMaxHeight, aJumpMapBlockLists[i].Count - 1);


      // '레이어 전체 위치 이동'
      Vector3 lBlockLayerPosition = vBlockRoots[i].position;
      // In the same example the root sits at 10 - 5 - 10 = -5, so a block at layer height 9
      // appears at world y 4, the bottom of the view window.
      lBlockLayerPosition.y = pWorldScrollViewY - pWorldScrollViewY * lBlockLayerScrollRatio;
      lBlockLayerPosition.y -= lBlockLayerScrollHeight;
      vBlockRoots[i].position = lBlockLayerPosition;
    } // loop : 맵 블럭 레이어


    // '랭커 표시'
    vRankingPanelManager.UpdateScroll(lPlatformLoadingMinHeight, lPlatformLoadingMaxHeight);
  } // func : UpdateScroll()
  #endregion



  #region [ PRIVATE METHODS ]
  /// <summary>
  /// Grows each scene list to its data list's length with null slots. Lists are never shrunk here;
  /// only Reset clears them.
  /// </summary>
  private void _ConstructObjectList()
  {
    while (aPlatformList.Count < mJumpMapPlatformList.Count)
    {
      aPlatformList.Add(null);
    } // loop : '플랫폼 개수 동일화'

    while (aItemList.Count < aJumpMapItemList.Count)
    {
      aItemList.Add(null);
    } // loop : '아이템 개수 동일화'

    for (int i = 0; i < GameConfig.get.aBlockLayerCount; i++)
    {
      while (aBlockLists[i].Count < aJumpMapBlockLists[i].Count)
      {
        aBlockLists[i].Add(null);
      } // loop : '블럭 개수 동일화'
    } // loop : '레이어 순회'
  } // func : _ConstructObjectList()


  /// <summary>
  /// pLayerIdx is ignored because there is only one platform list.
  /// </summary>
  private int _OnGetPlatformHeight(int pLayerIdx, int pObjectIdx)
  {
    return mJumpMapPlatformList[pObjectIdx].aHeightY;
  } // func : _OnGetPlatformHeight()


  private bool _OnCheckPlatformList(int pLayerIdx, int pObjectIdx)
  {
    return (aPlatformList[pObjectIdx] != null);
  } // func : _OnCheckPlatformList()


  /// <summary>
  /// A null data entry leaves its slot null, so the cursor's check reports it as not loaded.
  /// </summary>
  private void _OnCreatePlatform(int pLayerIdx, int pPlatformIdx)
  {
    JumpMapPlatform lJumpMapPlatform = mJumpMapPlatformList[pPlatformIdx];
    if (lJumpMapPlatform == null)
    {
      return;
    } // if : 유효하지 않는 경우

    StageMapPlatform lNewPlatform = vPlatformPool.CreatePlatform(this, lJumpMapPlatform, vPlatformRoot);
    aPlatformList[pPlatformIdx] = lNewPlatform;


    // '드롭 아이템 생성'
    if (lJumpMapPlatform.aDropItem != null)
    {
      // The drop item is created with this platform as its bottom platform and is stored at the
      // item's own index.
      _CreateItem(lJumpMapPlatform.aDropItem.aIdx, lNewPlatform);
    } // if : 드롭 아이템이 있는 경우
  } // func : _OnCreatePlatform()


  /// <summary>
  /// The drop item is removed before the platform goes back to the pool. A null data entry leaves
  /// the slot as it is.
  /// </summary>
  private void _OnDestroyPlatform(int pLayerIdx, int pPlatformIdx)
  {
    JumpMapPlatform lJumpMapPlatform = mJumpMapPlatformList[pPlatformIdx];
    if (lJumpMapPlatform == null)
    {
      return;
    } // if : 유효하지 않는 경우

    StageMapPlatform lStageMapPlatform = aPlatformList[pPlatformIdx];


    // '드롭 아이템 제거'
    if (lJumpMapPlatform.aDropItem != null)
    {
      _DestroyItem(lJumpMapPlatform.aDropItem.aIdx);
    } // if : 드롭 아이템이 있는 경우


    vPlatformPool.DestroyPlatform(aPlatformList[pPlatformIdx]);
    aPlatformList[pPlatformIdx] = null;
  } // func : _OnDestroyPlatform()


  /// <summary>
  /// Swaps a live platform for a fresh pool object built from the current data. An unloaded
  /// platform is skipped, and its new data is used when the cursor later creates it.
  /// </summary>
  private void _ChangePlatform(int pPlatformIdx)
  {
    JumpMapPlatform lJumpMapPlatform = mJumpMapPlatformList[pPlatformIdx];
    if (lJumpMapPlatform == null)
    {
      return;
    } // if : 유효하지 않는 경우


    // '플랫폼 교체'
    StageMapPlatform lStageMapPlatform = aPlatformList[pPlatformIdx];
    StageMapPlatform lNewPlatform;
    if (lStageMapPlatform == null)
    {
      return;
    } // if : 생성되지 않는 경우

    lNewPlatform = vPlatformPool.CreatePlatform(this, lJumpMapPlatform, vPlatformRoot);
    // Reparenting takes each child out of the old root, so index 0 always holds the next remaining
    // child. This moves linked objects to the new platform before the old one is returned to the
    // pool.
    while (lStageMapPlatform.aLinkObjectRoot.childCount > 0)
    {
      lStageMapPlatform.aLinkObjectRoot.GetChild(0).parent = lNewPlatform.aLinkObjectRoot;
    } // loop '연결된 다른 개체'
    vPlatformPool.DestroyPlatform(aPlatformList[pPlatformIdx]);
    aPlatformList[pPlatformIdx] = lNewPlatform;
  } // func : _ChangePlatform()


  /// <summary>
  /// A null data entry creates nothing, so the slot stays null.
  /// </summary>
  private void _CreateItem(int pItemIdx, StageMapPlatform pBottomPlatform)
  {
    JumpMapItem lJumpMapItem = aJumpMapItemList[pItemIdx];
    if (lJumpMapItem == null)
    {
      return;
    } // if : 유효하지 않는 경우

    StageMapItem lNewItem = vItemPool.CreateItem(this, lJumpMapItem, vItemRoot);
    lNewItem.vBottomPlatform = pBottomPlatform;
    aItemList[pItemIdx] = lNewItem;
  } // func : _CreateItem()


  /// <summary>
  /// Indices past the list end and empty slots are logged and ignored. An empty slot occurs, for
  /// example, when the JumpMap delegate has already destroyed an item and its platform is unloaded
  /// later.
  /// </summary>
  private void _DestroyItem(int pItemIdx)
  {
    if (aItemList.Count <= pItemIdx)
    {
      Debug.Log($"aItemList.Count={aItemList.Count}");
      return;
    } // if : 인덱스가 유효하지 않는 경우

    if (aItemList[pItemIdx] == null)
    {
      Debug.Log($"aItemList[pItemIdx]={aItemList[pItemIdx]}");
      return;
    } // if : null인 경우

    // The bottom-platform link is cleared before the item goes back to the pool.
    aItemList[pItemIdx].vBottomPlatform = null;
    vItemPool.DestroyItem(aItemList[pItemIdx]);
    aItemList[pItemIdx] = null;
  } // func : _DestroyItem()


  private int _OnGetBlockMinHeight(int pLayerIdx, int pObjectIdx)
  {
    return aJumpMapBlockLists[pLayerIdx][pObjectIdx].aHeightY;
  } // func : _OnGetBlockMinHeight()


  /// <summary>
  /// Example: aHeightY 5000 and a block height of 2000 give a top of 7000.
  /// </summary>
  private int _OnGetBlockMaxHeight(int pLayerIdx, int pObjectIdx)
  {
    return aJumpMapBlockLists[pLayerIdx][pObjectIdx].aHeightY + aJumpMapBlockLists[pLayerIdx][pObjectIdx].aBlockSpec.aBlockHeight;
  } // func : _OnGetBlockMaxHeight()


  private bool _OnCheckBlockList(int pLayerIdx, int pObjectIdx)
  {
    return (aBlockLists[pLayerIdx][pObjectIdx] != null);
  } // func : _OnCheckBlockList()


  /// <summary>
  /// The block is parented to its layer root, so it moves with that layer's scroll offset.
  /// </summary>
  private void _OnCreateBlock(int pLayerIdx, int pBlockIdx)
  {
    JumpMapBlock lJumpMapBlock = aJumpMapBlockLists[pLayerIdx][pBlockIdx];
    if (lJumpMapBlock == null)
    {
      return;
    } // if : 유효하지 않는 경우

    StageMapBlock lNewBlock = vBlockPool.CreateBlock(this, lJumpMapBlock, vBlockRoots[pLayerIdx]);
    aBlockLists[pLayerIdx][pBlockIdx] = lNewBlock;
  } // func : _OnCreateBlock()


  /// <summary>
  /// The null-data guard matches _OnCreateBlock, where null entries never get an object.
  /// </summary>
  private void _OnDestroyBlock(int pLayerIdx, int pBlockIdx)
  {
    JumpMapBlock lJumpMapBlock = aJumpMapBlockLists[pLayerIdx][pBlockIdx];
    if (lJumpMapBlock == null)
    {
      return;
    } // if : 유효하지 않는 경우

    vBlockPool.DestroyBlock(aBlockLists[pLayerIdx][pBlockIdx]);
    aBlockLists[pLayerIdx][pBlockIdx] = null;
  } // func : _OnDestroyBlock()


  /// <summary>
  /// Called by the JumpMap through aOnDestroyItemDelegate; the item's aIdx is its slot in
  /// aItemList.
  /// </summary>
  private void _OnDestroyItem(JumpMapItem pJumpMapItem)
  {
    _DestroyItem(pJumpMapItem.aIdx);
  } // func : _OnDestroyItem()


  /// <summary>
  /// Called by the JumpMap through aOnChangeToSpringDelegate; the platform's aIdx is its slot in
  /// aPlatformList.
  /// </summary>
  private void _OnChangeToSpring(JumpMapPlatform pChangedJumpMapPlatform)
  {
    _ChangePlatform(pChangedJumpMapPlatform.aIdx);
  }


  private void _UpdateConveryerState()
  {
    // During a transition, each lerp material receives the instance material's current offset plus
    // one frame's step for the main, mask and bump textures, and the instance material itself is
    // not moved.
    if (mLeftConveyerMaterialTransitionSet != null && mLeftConveyerMaterialTransitionSet.aIsUpdating == true)
    {
      for (int i = 0; i < mLeftConveyerMaterialTransitionSet.vLerpMaterials.Length; i++)
      {
        Material lLerpMaterial = mLeftConveyerMaterialTransitionSet.vLerpMaterials[i];
        lLerpMaterial.SetTextureOffset("_MainTex", aLeftConveyerMaterial.GetTextureOffset("_MainTex") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
        lLerpMaterial.SetTextureOffset("_MaskTex", aLeftConveyerMaterial.GetTextureOffset("_MaskTex") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
        lLerpMaterial.SetTextureOffset("_BumpMap", aLeftConveyerMaterial.GetTextureOffset("_BumpMap") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
      } // loop : 보간 머터리얼 목록
    } // if : 트랜지션이 진행중인 경우
    else
    {
      // Outside a transition, the instance material's three texture offsets each advance by one
      // frame's step.
      aLeftConveyerMaterial.SetTextureOffset("_MainTex", aLeftConveyerMaterial.GetTextureOffset("_MainTex") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
      aLeftConveyerMaterial.SetTextureOffset("_MaskTex", aLeftConveyerMaterial.GetTextureOffset("_MaskTex") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
      aLeftConveyerMaterial.SetTextureOffset("_BumpMap", aLeftConveyerMaterial.GetTextureOffset("_BumpMap") + vLeftConveyerMaterialScrollVector * Time.deltaTime);
    } // else : 트랜지션이 진행중이지 않은 경우

    if (mRightConveyerMaterialTransitionSet != null && mRightConveyerMaterialTransitionSet.aIsUpdating == true)
    {
      for (int i = 0; i < mRightConveyerMaterialTransitionSet.vLerpMaterials.Length; i++)
      {
        Material lLerpMaterial = mRightConveyerMaterialTransitionSet.vLerpMaterials[i];
        lLerpMaterial.SetTextureOffset("_MainTex", aRightConveyerMaterial.GetTextureOffset("_MainTex") + vRightConveyerMaterialScrollVector * Time.deltaTime);
        lLerpMaterial.SetTextureOffset("_MaskTex", aRightConveyerMaterial.GetTextureOffset("_MaskTex") + vRightConveyerMaterialScrollVector * Time.deltaTime);
        lLerpMaterial.SetTextureOffset("_BumpMap", aRightConveyerMaterial.GetTextureOffset("_BumpMap") + vRightConveyerMaterialScrollVector * Time.deltaTime);
      } // loop : 보간 머터리얼 목록
    } // if : 트랜지션이 진행중인 경우
    else
    {
      aRightConveyerMaterial.SetTextureOffset("_MainTex", aRightConveyerMaterial.GetTextureOffset("_MainTex") + vRightConveyerMaterialScrollVector * Time.deltaTime);
      aRightConveyerMaterial.SetTextureOffset("_MaskTex", aRightConveyerMaterial.GetTextureOffset("_MaskTex") + vRightConveyerMaterialScrollVector * Time.deltaTime);
      aRightConveyerMaterial.SetTextureOffset("_BumpMap", aRightConveyerMaterial.GetTextureOffset("_BumpMap") + vRightConveyerMaterialScrollVector * Time.deltaTime);
    } // else : 트랜지션이 진행중이지 않은 경우

    // The angle keeps growing without a bound. Left and right spin about local Y with opposite
    // signs, after the fixed offset rotation is applied.
    mRollerRotationAngle += vConveyerRollerRotationSpeed * Time.deltaTime;
    aLeftConveyerRollerRotation = mConveyerRollerRotationOffset * Quaternion.Euler(0f, mRollerRotationAngle, 0f);
    aRightConveyerRollerRotation = mConveyerRollerRotationOffset * Quaternion.Euler(0f, -mRollerRotationAngle, 0f);
  } // func : _UpdateConveryerState()
  #endregion
} // class : StageMap
