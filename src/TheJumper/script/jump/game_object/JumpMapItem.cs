// 발판 위에 떨어진 아이템: 발판 중앙에 놓이고 이동 발판을 따라간다.
public class JumpMapItem
{
	public int aIdx { get; private set; }

	public JumpMapItemType aType { get; private set; }

	public JumpMapItemSpec aItemSpec { get; private set; }

	public JumpMapPlatform aBottomPlatform { get; private set; }

	public int aCoordX
	{
		get
		{
			return aBottomPlatform.aCenterX;
		}
	}

	public int aCoordY { get; private set; }

	public int aHeight { get; private set; }

	public int aHalfWidth { get; private set; }

	public int aComboUpCount { get; private set; }

	public JumpMapItem(int pIdx, JumpMapPlatform pBottomPlatform, JumpMapItemSpec pItemSpec, SyncRandom pSyncRandom)
	{
		aIdx = pIdx;
		aBottomPlatform = pBottomPlatform;
		aItemSpec = pItemSpec;
		aType = pItemSpec.GetRandomItemType(pSyncRandom);
		aCoordY = pBottomPlatform.aHeightY;
		aHeight = GameConfig.get.aItemHeight;
		aHalfWidth = GameConfig.get.aItemHalfWidth;
		aComboUpCount = aType == JumpMapItemType.ComboUp ? pSyncRandom.Range(pItemSpec.aComboUpMin, pItemSpec.aComboUpMax + 1) : 0;
	}

	public override string ToString()
	{
		return string.Format("JumpMapItem[{0}]<{1} X:{2} Y:{3}>", aIdx, aType, aCoordX, aCoordY);
	}
}
