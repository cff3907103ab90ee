/*
 * Positions and labels a marker that points toward a player during a stage battle. Each
 * UpdateDistance call uses a signed offset to choose the upper arrow, the lower arrow or neither.
 * It writes the absolute record distance into the label on the chosen side and moves the marker
 * under that side's root. ShowIndicator turns the whole object on or off and stores the result in
 * aIsShowIndicator, so a repeated call with the same value skips SetActive.
 */
using UnityEngine;
using System.Text;

public class StagePlayerIndicator : MonoBehaviour
{
	/// <summary>
	/// An offset strictly between the lower and upper thresholds hides both arrows.
	/// </summary>
	public float vUppderShowDistance = 0.1f;
	public float vLowerShowDistance = -0.1f;
	
	public UILabel vUpperDistanceLabel;
	public UILabel vLowerDistanceLabel;
	
	public GameObject vUpperDirectionObject;
	public GameObject vLowerDirectionObject;
	
	public Transform vUpperPlayerIndicatorRoot;
	public Transform vLowerPlayerIndicatorRoot;

	StringBuilder mStringBuilder;
	
	public Transform aTransform { get; private set; }
	
	public bool aIsShowIndicator { get; private set; }
	
	void Awake()
	{
		if (vUpperDistanceLabel == null) Debug.LogError("vUpperDistanceLabel is empty - " + this);
		if (vLowerDistanceLabel == null) Debug.LogError("vLowerDistanceLabel is empty - " + this);
		if (vUpperDirectionObject == null) Debug.LogError("vUpperDirectionObject is empty - " + this);
		if (vLowerDirectionObject == null) Debug.LogError("vLowerDirectionObject is empty - " + this);
		if (vUpperPlayerIndicatorRoot == null) Debug.LogError("vUpperPlayerIndicatorRoot is empty - " + this);
		if (vLowerPlayerIndicatorRoot == null) Debug.LogError("vLowerPlayerIndicatorRoot is empty - " + this);

		aTransform = transform;
		
		mStringBuilder = new StringBuilder();
	}
	
	public void Init()
	{
		// Clearing the stored flag first lets the next call reach SetActive(true) even if the flag
		// was already true.
		aIsShowIndicator = false;
		ShowIndicator(true);
	}
	
	public void UpdateDistance(float pIndicatorDistance, int pRecordDistance)
	{
		bool lIsShow = pIndicatorDistance > vUppderShowDistance || pIndicatorDistance < vLowerShowDistance;
		// A record distance of zero hides both arrows, whatever the offset.
		if (pRecordDistance == 0) lIsShow = false;
		
		bool lIsShowUpper = lIsShow && pIndicatorDistance > vUppderShowDistance;
		bool lIsShowLower = lIsShow && pIndicatorDistance < vLowerShowDistance;
		
		if (lIsShowUpper)
		{
			vUpperDistanceLabel.text = _GetDistanceString(pRecordDistance);
		}
		if (lIsShowLower)
		{
			vLowerDistanceLabel.text = _GetDistanceString(pRecordDistance);
		}
		
		// Comparing first skips SetActive when the object is already in the wanted state.
		if (vUpperDirectionObject.activeInHierarchy != lIsShowUpper)
		{
			vUpperDirectionObject.SetActive(lIsShowUpper);
		}
		if (vLowerDirectionObject.activeInHierarchy != lIsShowLower)
		{
			vLowerDirectionObject.SetActive(lIsShowLower);
		}
		
		// When neither side is shown, the marker keeps its last parent and local position.
		if (lIsShowUpper)
		{
			aTransform.parent = vUpperPlayerIndicatorRoot;
			aTransform.localPosition = Vector3.zero;
		}
		else if (lIsShowLower)
		{
			aTransform.parent = vLowerPlayerIndicatorRoot;
			aTransform.localPosition = Vector3.zero;
		}
	}
	
	public void ShowIndicator(bool pIsShow)
	{
		if (aIsShowIndicator == pIsShow) return;
		
		aIsShowIndicator = pIsShow;
		gameObject.SetActive(pIsShow);
	}

	string _GetDistanceString(int pRecordDistance)
	{
		mStringBuilder.Length = 0;
		// The sign is dropped and thousands are grouped, so -1234 gives "1,234m" in a culture that
		// groups digits with commas.
		mStringBuilder.Append(Mathf.Abs(pRecordDistance).ToString("#,##0"));
		mStringBuilder.Append("m");
		
		return mStringBuilder.ToString();
	}
}
