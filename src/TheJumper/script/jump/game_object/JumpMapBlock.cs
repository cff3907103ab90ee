// 배경 블럭 하나 (레이어마다 아래에서 위로 이어 쌓인다)
public class JumpMapBlock
{
	public int aHeightY { get; private set; }

	public JumpMapBlockSpec aBlockSpec { get; private set; }

	public JumpMapBlock(int pHeightY, JumpMapBlockSpec pBlockSpec)
	{
		aHeightY = pHeightY;
		aBlockSpec = pBlockSpec;
	}
}
