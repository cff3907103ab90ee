/*
 * Shows one day of an attendance reward display and switches it between a pending and a completed
 * look. Awake checks the required references and builds the colour pairs; OnEnable resets the item
 * to the pending look each time it is enabled, and SetComplete switches each visual to its
 * completed counterpart. Optional decorations are skipped when unassigned, while vDayTitleActive,
 * vComplete and vTextRewardGold are used without checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttendanceItem : MonoBehaviour
{
    public GameObject vDayTitleActive;
	public UnityEngine.UI.Image vBottomArrow;
    public GameObject vComplete;
	public UnityEngine.UI.Text vTextRewardGold;
	public UnityEngine.UI.Image vDecoTop;
	public UnityEngine.UI.Image vDecoBottom;
	public UnityEngine.UI.Image vDecoFrame;
	public GameObject vDecoLight;
	public GameObject vDecoTwingkle;

	/// <summary>
	/// Each visual has a Complete and an InComplete colour, filled in Awake and read by OnEnable
	/// and SetComplete.
	/// </summary>
	public Color aArrowComplete { get; private set; }
	public Color aArrowInComplete { get; private set; }
	public Color aDecoComplete { get; private set; }
	public Color aDecoInComplete { get; private set; }
	public Color aDecoFrameComplete { get; private set; }
	public Color aDecoFrameInComplete { get; private set; }

	private void Awake()
	{
		if(vDayTitleActive == null)
		{
			Debug.LogError("vDayTitleActive is Empty - " + this);
		}
		if(vComplete == null)
		{
			Debug.LogError("vComplete is Empty - " + this);
		}
		if(vTextRewardGold == null)
		{
			Debug.LogError("vTextRewardGold is Empty - " + this);
		}

		// Byte channel values are divided by 255 to fit Unity's 0 to 1 colour range, so 53 gives
		// about 0.208; Awake runs before OnEnable, so the colours are ready for the first reset.
		aArrowComplete = new Color(53.0f / 255.0f, 41.0f / 255.0f, 41.0f / 255.0f);
		aArrowInComplete = new Color(155.0f / 255.0f, 117.0f / 255.0f, 112.0f / 255.0f);

		aDecoComplete = new Color(77.0f / 255.0f, 61.0f / 255.0f, 61.0f / 255.0f);
		aDecoInComplete = new Color(119.0f / 255.0f, 86.0f / 255.0f, 82.0f / 255.0f);
		aDecoFrameComplete = new Color(131.0f / 255.0f, 120.0f / 255.0f, 120.0f / 255.0f);
		aDecoFrameInComplete = new Color(205.0f / 255.0f, 168.0f / 255.0f, 164.0f / 255.0f);
	}
	private void OnEnable()
	{
		vDayTitleActive.SetActive(true);
		vComplete.SetActive(false);
		if (vBottomArrow != null)
		{
			vBottomArrow.color = aArrowInComplete;
		}
		if (vDecoTop != null)
		{
			vDecoTop.color = aDecoInComplete;
		}
		if (vDecoBottom != null)
		{
			vDecoBottom.color = aDecoInComplete;
		}
		if (vDecoFrame != null)
		{
			vDecoFrame.color = aDecoFrameInComplete;
		}

		if (vDecoLight != null)
		{
			vDecoLight.SetActive(true);
		}
		if (vDecoTwingkle != null)
		{
			vDecoTwingkle.SetActive(true);
		}
	}
	void Update()
    {
        
    }

    public void SetComplete()
	{
		vDayTitleActive.SetActive(false);
		if (vBottomArrow != null)
		{
			vBottomArrow.color = aArrowComplete;
		}
		if (vDecoTop != null)
		{
			vDecoTop.color = aDecoComplete;
		}
		if (vDecoBottom != null)
		{
			vDecoBottom.color = aDecoComplete;
		}
		if (vDecoFrame != null)
		{
			vDecoFrame.color = aDecoFrameComplete;
		}

		vComplete.SetActive(true);

		if (vDecoLight != null)
		{
			vDecoLight.SetActive(false);
		}
		if (vDecoTwingkle != null)
		{
			vDecoTwingkle.SetActive(false);
		}
	}

	/// <summary>
	/// The format adds a plus sign and group separators, so 1500 shows as +1,500 and 0 as +0.
	/// </summary>
	public void SetRewardGold(int pRewardGold)
	{
		vTextRewardGold.text = pRewardGold.ToString("+#,##0");
	}

	public void PlayIdleAnim()
	{
        // Finds the first active Animator on vComplete or its children; the trigger name must
        // exist as a parameter on that Animator's controller.
        Animator aAnim = vComplete.GetComponentInChildren<Animator>();
        aAnim.SetTrigger("Idle");
	}

	public void PlayCompleteAnim()
	{
        Animator aAnim = vComplete.GetComponentInChildren<Animator>();
        aAnim.SetTrigger("Complete");
	}
}
