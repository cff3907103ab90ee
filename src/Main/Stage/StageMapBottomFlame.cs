/*
 * Keeps a flame object's height in step with a JumpMapBottomFlame. Init binds the object and
 * subscribes to scroll state changes. The state handler shows or hides the object and picks a
 * vertical offset, and Update recomputes y every frame. The x and z values read in Awake are kept.
 */
using UnityEngine;



public class StageMapBottomFlame : MonoBehaviour
{
	public float vHideCoordYOffset = -10.0f;

	public StageMap vMap;



	public Transform aTransform
	{
		get;
		private set;
	}
	public JumpMapBottomFlame aJumpMapBottomFlame
	{
		get;
		private set;
	}

	Vector3 mUpdatePosition;

	float mStateCoordYOffset;



	void Awake()
	{
		if (vMap == null) {
			Debug.Log("vMap is empty - " + this);
		}

		aTransform = transform;
		mUpdatePosition = aTransform.position;
	}
	void Update()
	{
		if (aJumpMapBottomFlame != null) {
			// Map coordinates are in thousandths of a unit: aCoordY 12500 in Hide state gives 12.5
			// + (-10) = 2.5.
			mUpdatePosition.y = aJumpMapBottomFlame.aCoordY * 0.001f + mStateCoordYOffset;

			aTransform.position = mUpdatePosition;
		}
	}


	public void Init(JumpMapBottomFlame pJumpMapBottomFlame)
	{
		aJumpMapBottomFlame = pJumpMapBottomFlame;
		mUpdatePosition.y = aJumpMapBottomFlame.aCoordY * 0.001f;
		aTransform.position = mUpdatePosition;

		gameObject.SetActive(aJumpMapBottomFlame.aScrollState != JumpMapBottomFlame.ScrollState.None);

		aJumpMapBottomFlame.aOnChangeScrollStateDelegate += _OnChangeScrollState;
	}



	void _OnChangeScrollState(JumpMapBottomFlame.ScrollState pScrollState)
	{
		bool lActive = aJumpMapBottomFlame.aScrollState != JumpMapBottomFlame.ScrollState.None;

		if (gameObject.activeInHierarchy != lActive) {
			gameObject.SetActive(lActive);
		}

		// None keeps the last offset; the object is hidden in that state anyway.
		switch (pScrollState) {
		case JumpMapBottomFlame.ScrollState.None:
			break;

		case JumpMapBottomFlame.ScrollState.Hide:
			mStateCoordYOffset = vHideCoordYOffset;
			break;
		case JumpMapBottomFlame.ScrollState.Show:
			mStateCoordYOffset = 0;
			break;
		case JumpMapBottomFlame.ScrollState.SlowScroll:
			mStateCoordYOffset = 0;
			break;
		case JumpMapBottomFlame.ScrollState.FastScroll:
			mStateCoordYOffset = 0;
			break;
		}
	}
}
