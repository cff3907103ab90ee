/*
 * Toggles a skill fade overlay through the Animator's "FadeIn" bool, ignoring repeated requests
 * for the same state. Fading out activates the overlay at once. Fading back in waits vFadingTime,
 * then deactivates it unless a new fade-out arrived meanwhile.
 */
using UnityEngine;
using System.Collections;

public class StageFading : MonoBehaviour
{
  // === Variables === //
  public StageView vView;
  public Animator vFadingAnimator;

  public float vFadingTime = 2.0f;


  // === Properties === //
  private bool mIsFadeOut;


  // === MonoBehaviour Methods === //
  private void Awake()
  {
    if(vView == null)
    {
      Debug.LogError("vView is empty - " + this);
    }

    if(vFadingAnimator == null)
    {
      Debug.LogError("vFadingAnimator is empty - " + this);
    }
  }


  // === Methods === //
  public void FadeOut(bool pIsFadeOut)
  {
    if(mIsFadeOut == pIsFadeOut)
    {
      return;
    }

    mIsFadeOut = pIsFadeOut;

    // Run on vView because this object may be inactive, and StageView.Awake deactivates it.
    vView.StartCoroutine(_FadeOut());
  }


  private IEnumerator _FadeOut()
  {
    Debug.Log("_FadeOut() mIsFadeOut= " + mIsFadeOut);

    if(mIsFadeOut)
    {
      gameObject.SetActive(true);
    }

    vFadingAnimator.SetBool("FadeIn", !mIsFadeOut);

    if(!mIsFadeOut)
    {
      yield return new WaitForSeconds(vFadingTime);

      if(!mIsFadeOut)
      {
        gameObject.SetActive(false);
      }
    }
  }
}
