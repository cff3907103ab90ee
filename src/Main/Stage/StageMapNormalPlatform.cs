/*
 * Plain platform view that adds nothing to StageMapPlatform; each override only calls the base.
 */
using UnityEngine;



public class StageMapNormalPlatform : StageMapPlatform
{
	public override void OnNewPlatform()
	{
		base.OnNewPlatform();
	}
	public override void OnCreatePlatform(StageMap pMap, JumpMapPlatform pJumpMapPlatform)
	{
		base.OnCreatePlatform(pMap, pJumpMapPlatform);
	}
	public override void OnDestroyPlatform()
	{
		base.OnDestroyPlatform();
	}
}
