/*
 * Forwards calls to parameters on the box, coin, coin-bravo and character animators, plus the
 * object's own animator. The object's own animator is fetched in OnEnable, so ResetIdle and
 * PlayBravoCharacter need the object to have been enabled first.
 */
using UnityEngine;

public class FJ3DUI_MatchBoxControl : MonoBehaviour {

	public Animator BoxAnimator;
	public Animator CoinAnimator;
	public Animator CoinBravoAnimator;
	public Animator ChWinAnimator;
	
	private Animator animator;
	
	void OnEnable(){
		animator = GetComponent<Animator>();
	}
	public void ResetIdle(){
		animator.SetTrigger("RestoreIdle");
	}
	public void BoxOpen(){
		BoxAnimator.SetBool("Open", true);
	}
	public void BoxCoinFall(){
		BoxAnimator.SetTrigger("CoinFall");
	}
	public void BoxWinBravo(){
		BoxAnimator.SetTrigger("WinBravo");
	}
	public void BoxClose(){		
		BoxAnimator.SetBool("Open", false);
	}

	/// <summary>
	/// The Match integer selects the coin state: 2 here for matching, 1 in CoinResultSet for the
	/// result.
	/// </summary>
	public void CoinMatchingSet(){
		CoinAnimator.SetInteger("Match", 2);
	}
	public void CoinResultSet(){
		CoinAnimator.SetInteger("Match", 1);
	}

	public void MatchingCoinAction(){
		CoinAnimator.SetTrigger("MatchingAction");
	}
	public void ResultAction(){					
		CoinAnimator.SetTrigger("ResultAction");
	}	
	
	public void CoinWinBravo(){
		CoinBravoAnimator.SetTrigger("CoinBravo");
	}

	public void ChWinBravo(){
		if(ChWinAnimator != null) {
			ChWinAnimator.gameObject.SetActive(true);
			ChWinAnimator.Play ("ChBravo");
		}
	}
	
	/// <summary>
	/// Swaps the character animator used by ChWinBravo and PlayLoseCharacter; both do nothing while
	/// it is null.
	/// </summary>
	public void SetBravoCharacter(Animator pAni){		
		ChWinAnimator = pAni;
	}
	
	public void PlayBravoCharacter(){
		animator.SetTrigger("WinBravo");		
	}
	public void PlayLoseCharacter(){
		if(ChWinAnimator != null) {
			ChWinAnimator.SetBool("isLose", true);
			ChWinAnimator.SetBool("isWin", false);
			ChWinAnimator.Play ("Match_ResultLose");
		}
	}
}
