/*
 * Runs a paged tutorial: a root transform slides between page positions, page-mark objects show
 * the current page, and passing the last step fades the background and closes the popup. A release
 * with no drag advances one page. A mostly horizontal drag moves one page per gesture: back when
 * dragging right, forward when dragging left. mIsDragged swallows the release that ends a drag,
 * and mIsScrolling blocks new drags while a slide animates. Reaching the last index closes the
 * popup through StageUi, saves tutorial level 1 and logs the screen.
 */
using UnityEngine;
using System.Collections;

public class StageUiTutorialPopUp : MonoBehaviour
{
  // === Variables === //
  public StageUi vUi;
  public UISprite vBackgroundSprite;
  public Transform vPageRoot;
  public Transform[] vPageObjects;
  public GameObject[] vPageMarkObjects;

  // === Properties === //
  private int mPageIdx;
  private bool mIsDragged;
  private bool mIsScrolling;

  /// <summary>
  /// Length of one slide in unscaled seconds; on the last page the background fade also takes this
  /// long.
  /// </summary>
  public float vScrollDelay = 0.25f;


  // === Methods === //
  private void Awake()
  {
    if(vUi == null)
    {
      Debug.LogError("vUi is empty - " + this);
    }

    if(vBackgroundSprite == null)
    {
      Debug.LogError("vBackgroundSprite is empty - " + this);
    }

    if(vPageRoot == null)
    {
      Debug.LogError("vPageRoot is empty - " + this);
    }

    if(vPageObjects == null || vPageObjects.Length <= 0)
    {
      Debug.LogError("vPageObjects is empty - " + this);
    }

    for(int iPage = 0; iPage < vPageObjects.Length; iPage ++)
    {
      if(vPageObjects[iPage] == null)
      {
        Debug.LogError("vPageObjects[iPage] is empty - " + this);
      }
    }

    if(vPageMarkObjects == null || vPageMarkObjects.Length <= 0)
    {
      Debug.LogError("vPageMarkObjects is empty - " + this);
    }

    for(int iPage = 0; iPage < vPageMarkObjects.Length; iPage ++)
    {
      if(vPageMarkObjects[iPage] == null)
      {
        Debug.LogError("vPageMarkObjects[iPage] is empty - " + this);
      }
    }
  }


  private void OnEnable()
  {
    mIsDragged = false;
    mIsScrolling = false;

    // Each enable puts the root at the first page's position and shows the first mark.
    vPageRoot.localPosition = vPageObjects[0].localPosition;
    vPageMarkObjects[0].SetActive(true);
  }


  private void OnDisable()
  {
  }


  public void OnPress(bool pIsPressed)
  {
    // Only releases count as taps.
    if(pIsPressed)
    {
      return;
    }

    // This release ends a drag that OnDrag already turned into a page change. Clearing the flag
    // readies the next gesture.
    if(mIsDragged)
    {
      mIsDragged = false;
      return;
    }

    ShowNextPage();
  }


  public void OnDrag(Vector2 pDelta)
  {
    // mIsDragged stays set until release, so a single drag changes at most one page.
    if(mIsDragged || mIsScrolling)
    {
      return;
    }

    // Vertical or diagonal-equal motion is ignored; (3,5) does nothing, (-6,2) goes to the next
    // page.
    if(Mathf.Abs(pDelta.x) <= Mathf.Abs(pDelta.y))
    {
      return;
    }

    if(pDelta.x > 0)
    {
      ShowPrevPage();
    }
    else
    {
      ShowNextPage();
    }
    mIsDragged = true;
  }


  public void ShowPrevPage()
  {
    if(mPageIdx <= 0)
    {
      return;
    }
    StartCoroutine(_ScrollPage(mPageIdx - 1));
  }

  public void ShowNextPage()
  {
    StartCoroutine(_ScrollPage(mPageIdx + 1));
  }

  public IEnumerator _ScrollPage(int pScrollPageIdx)
  {
    Debug.Log("_ScrollPage() mPageIdx=" + mPageIdx + " => " + pScrollPageIdx);

    mIsScrolling = true;

    // With 4 pages, index 3 or higher counts as last.
    bool lIsLastPage = (pScrollPageIdx >= (vPageObjects.Length - 1));
    vPageMarkObjects[mPageIdx].SetActive(false);
    if(!lIsLastPage)
    {
      // The target mark stays hidden during the slide and is shown only when it finishes.
      vPageMarkObjects[pScrollPageIdx].SetActive(false);
    }

    // The root moves to the negated page position, cancelling that page's offset inside the root.
    Vector3 lScrollStartPosition = -(vPageObjects[mPageIdx].localPosition);
    Vector3 lScrollEndPosition = -(vPageObjects[pScrollPageIdx].localPosition);
    float lScrollTimer = 0.0f;
    do
    {
      // Unscaled time keeps the slide moving while Time.timeScale is 0.
      lScrollTimer += Time.unscaledDeltaTime;
      // Clamping makes the last factor exactly 1 and ends the loop; with 0.25 s and 0.1 s frames
      // the factors are 0.4, 0.8, 1.0.
      if(lScrollTimer > vScrollDelay)
      {
        lScrollTimer = vScrollDelay;
      }

      float lLerpFactor = (lScrollTimer / vScrollDelay);
      vPageRoot.localPosition = Vector3.Lerp(lScrollStartPosition, lScrollEndPosition, lLerpFactor);

      if(lIsLastPage)
      {
        // The background fades from opaque to clear across the final slide.
        vBackgroundSprite.alpha = (1.0f - lLerpFactor);
      }

      yield return null;
    }
    while(lScrollTimer < vScrollDelay);

    if(!lIsLastPage)
    {
      vPageMarkObjects[pScrollPageIdx].SetActive(true);
    }

    // The index changes only after the animation completes.
    mPageIdx = pScrollPageIdx;

    mIsScrolling = false;

    if(lIsLastPage)
    {
      vUi.ClosePopUp();
   
      GameManager.main.vUserData.SetTutorialLevel(1);
      GameManager.main.SavePlay();

      GameManager.main.vAnalytics.LogScreen("Tutorial");
    }
  }
}
