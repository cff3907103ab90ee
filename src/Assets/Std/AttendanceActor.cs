/*
 * Shows attendance progress on a row of day items, using a 1-based day count. For example,
 * PlayComplete(3, true) marks items 0 to 2 complete and idle, then after 0.3 seconds plays the
 * completion animation and sound on item 2.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AttendanceActor : MonoBehaviour {

	public AttendanceItem[]			vAttendanceItems;

	void Awake(){}
	
	// Update is called once per frame
	void Update () {}

	public IEnumerator PlayComplete(int pDayCount, bool pNewComplete){

		// A count outside the range is only logged, and execution carries on.
		if (pDayCount < 1 || pDayCount > vAttendanceItems.Length) Debug.LogError ("PlayComplete is out of index - " + this);

		for (int ii=0; ii<pDayCount; ii++){
			vAttendanceItems [ii].SetComplete ();
			vAttendanceItems [ii].PlayIdleAnim ();
		}

		if (pNewComplete) {
			yield return new WaitForSeconds (0.3f);
			vAttendanceItems[pDayCount-1].PlayCompleteAnim();
			LobbyClassBridge.lobbySound.PlayOnAttendanceCompleteClip();
		}

		yield return null;
	}

	public void SetRewardGold(int pDayCount, int pRewardGold){
		if (pDayCount < 1 || pDayCount > vAttendanceItems.Length) Debug.LogError ("SetRewardGold is out of index - " + this);

		vAttendanceItems [pDayCount - 1].SetRewardGold (pRewardGold);
	}
}
