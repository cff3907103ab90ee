/*
 * Positions a map block from its JumpMapBlock data. If the block has objects meant to appear on
 * jump, it hides them until the stage's control player is playing. Awake caches the transform,
 * which OnCreateBlock needs; OnDestroyBlock clears the cached map and block.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class StageMapBlock : MonoBehaviour
{
  public GameObject[] vEnableOnJumpObjects;

  public Transform aTransform => mTransform;
  public StageMap aMap => mMap;
  public JumpMapBlock aJumpMapBlock => mJumpMapBlock;
  public AssetKey aAssetKey { get; private set; }

  private Transform mTransform;
  private StageMap mMap;
  private JumpMapBlock mJumpMapBlock;



  #region [ MONOBEHAVIOUR ]
  void Awake()
  {
    OnNewBlock();
  } // func : Awake()
  #endregion



  #region [ PUBLIC METHODS ]
  public virtual void OnNewBlock() { ValidateTransform(); }


  public virtual void OnCreateBlock(StageMap pMap, JumpMapBlock pJumpMapBlock)
  {
    // '캐시'
    mMap = pMap;
    mJumpMapBlock = pJumpMapBlock;
    aAssetKey = pJumpMapBlock.aBlockSpec.aPrefabAssetKey;


    // '위치 설정'
    mTransform.localPosition = new Vector3(pMap.vBlockX, pJumpMapBlock.aHeightY * 0.001f, pMap.vBlockZ);


    // '플레이어가 점프 전에는 비활성화'
    if (vEnableOnJumpObjects.Length > 0)
    {
      // If the player is already playing, the objects keep their current active state and no
      // coroutine starts.
      if (aMap.vStage.aControlPlayer == null || aMap.vStage.aControlPlayer.aJumpPlayer.aIsPlaying == false)
      {
        StartCoroutine(_WaitPlayerJump());
      }
    } // if : 점프 전 비활성화가 있는 경우
  } // func : OnCreateBlock()


  public virtual void OnDestroyBlock()
  {
    mMap = null;
    mJumpMapBlock = null;
  } // func : OnDestroyBlock()


  public void ValidateTransform()
  {
    if (mTransform == null)
    {
      mTransform = gameObject.transform;
    } // if : transform이 null인 경우
  }
  #endregion



  #region [ PRIVATE METHODS ]
  private IEnumerator _WaitPlayerJump()
  {
    bool lIsWait = false;
    for (int i = 0; i < vEnableOnJumpObjects.Length; i++)
    {
      if (vEnableOnJumpObjects[i] != null)
      {
        vEnableOnJumpObjects[i].SetActive(false);
        lIsWait = true;
      }
    } // loop : '비활성화 완료'
    // When every entry is null, nothing was hidden, so there is nothing to wait for.
    if (lIsWait == false)
    {
      yield break;
    } // if : 대기할 필요가 없는 경우

    // Checks once per frame until a control player exists and its jump player is playing.
    while (aMap.vStage.aControlPlayer == null || aMap.vStage.aControlPlayer.aJumpPlayer.aIsPlaying == false)
    {
      yield return null;
    } // loop '플레이어가 점프 전까지'

    for (int i = 0; i < vEnableOnJumpObjects.Length; i++)
    {
      if (vEnableOnJumpObjects[i] != null)
      {
        vEnableOnJumpObjects[i].SetActive(true);
      }
    } // loop : '활성화 완료'
  } // func : _WaitPlayerJump()
  #endregion
} // class : StageMapBlock
