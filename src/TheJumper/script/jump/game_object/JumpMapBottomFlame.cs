// 아래에서 올라오는 불꽃.
// Hide: 숨은 채 HideTime 동안 멈춤 -> Show: 최고 높이(aScrollY) + ShowEnd 오프셋 아래에 나타나 ShowTime 동안 멈춤
// -> SlowScroll: 최고 높이 + ShowStart 오프셋까지 천천히 올라옴 -> 최고 높이가 FastScrollStartDelay 동안 그대로면 FastScroll (한계 없음).
// 최고 높이보다 ShowEnd 오프셋 넘게 뒤처지면 다시 Hide.
public class JumpMapBottomFlame
{
	public enum ScrollState
	{
		None,
		Hide,
		Show,
		SlowScroll,
		FastScroll
	}

	public delegate void OnChangeScrollStateDelegate(ScrollState pScrollState);

	private int mBalanceIdx;
	private int mStateTimer;
	private int mIdleTimer;
	private long mScrollExtra;

	public int aCoordY { get; private set; }

	public int aScrollY { get; private set; }

	public ScrollState aScrollState { get; private set; }

	public OnChangeScrollStateDelegate aOnChangeScrollStateDelegate { get; set; }

	public JumpMapBottomFlame(int pBalanceIdx)
	{
		mBalanceIdx = pBalanceIdx;
		aCoordY = GameConfig.get.aBottomFlameStartHeights[mBalanceIdx];
		aScrollY = 0;
		_SetScrollState(ScrollState.Hide, GameConfig.get.aBottomFlameHideTimes[mBalanceIdx]);
	}

	public void PullDownScroll(int pCoordY)
	{
		int lCoordY = pCoordY + GameConfig.get.aBottomFlameShowEndHeightOffsets[mBalanceIdx];
		if (aCoordY > lCoordY)
		{
			aCoordY = lCoordY;
		}
		if (aScrollY > pCoordY)
		{
			aScrollY = pCoordY;
		}
		mIdleTimer = 0;
	}

	public void UpdateScroll(int pTargetCoordY, int pUpdateDelta)
	{
		GameConfig lConfig = GameConfig.get;
		if (pTargetCoordY > aScrollY)
		{
			aScrollY = pTargetCoordY;
			mIdleTimer = 0;
			if (aScrollState == ScrollState.FastScroll)
			{
				_SetScrollState(ScrollState.SlowScroll, 0);
			}
		}
		else
		{
			mIdleTimer += pUpdateDelta;
		}
		mStateTimer -= pUpdateDelta;
		switch (aScrollState)
		{
			case ScrollState.Hide:
				if (mStateTimer <= 0)
				{
					int lShowCoordY = aScrollY + lConfig.aBottomFlameShowEndHeightOffsets[mBalanceIdx];
					if (aCoordY < lShowCoordY)
					{
						aCoordY = lShowCoordY;
					}
					_SetScrollState(ScrollState.Show, lConfig.aBottomFlameShowTimes[mBalanceIdx]);
				}
				return;
			case ScrollState.Show:
				if (mStateTimer <= 0)
				{
					_SetScrollState(ScrollState.SlowScroll, 0);
				}
				return;
			case ScrollState.SlowScroll:
				if (mIdleTimer >= lConfig.aBottomFlameFastScrollStartDelays[mBalanceIdx])
				{
					_SetScrollState(ScrollState.FastScroll, 0);
				}
				else if (aCoordY < aScrollY + lConfig.aBottomFlameShowStartHeightOffsets[mBalanceIdx])
				{
					_Scroll(lConfig.aBottomFlameSlowScrollDistances[mBalanceIdx], lConfig.aBottomFlameSlowScrollTimes[mBalanceIdx], pUpdateDelta);
				}
				break;
			case ScrollState.FastScroll:
				_Scroll(lConfig.aBottomFlameFastScrollDistances[mBalanceIdx], lConfig.aBottomFlameFastScrollTimes[mBalanceIdx], pUpdateDelta);
				break;
		}
		if (aCoordY < aScrollY + lConfig.aBottomFlameShowEndHeightOffsets[mBalanceIdx])
		{
			_SetScrollState(ScrollState.Hide, lConfig.aBottomFlameHideTimes[mBalanceIdx]);
		}
	}

	private void _Scroll(int pDistance, int pTime, int pUpdateDelta)
	{
		if (pTime <= 0)
		{
			return;
		}
		mScrollExtra += (long)pDistance * pUpdateDelta;
		aCoordY += (int)(mScrollExtra / pTime);
		mScrollExtra %= pTime;
	}

	private void _SetScrollState(ScrollState pScrollState, int pStateTime)
	{
		aScrollState = pScrollState;
		mStateTimer = pStateTime;
		mScrollExtra = 0;
		if (aOnChangeScrollStateDelegate != null)
		{
			aOnChangeScrollStateDelegate(pScrollState);
		}
	}
}
