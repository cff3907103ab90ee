/*
 * Conveyer platform view. On creation it picks the rail material by belt direction, and each frame
 * it copies the map's roller rotation for that direction onto every roller.
 */
using UnityEngine;



public class StageMapConveyerPlatform : StageMapPlatform
{
	public Renderer[] vRailRenderers;
	public Transform[] vRollerTransforms;



	public override void OnNewPlatform()
	{
		base.OnNewPlatform();
	}
	public override void OnCreatePlatform(StageMap pMap, JumpMapPlatform pJumpMapPlatform)
	{
		base.OnCreatePlatform(pMap, pJumpMapPlatform);

		// Positive speed selects the right material; zero or negative speed selects the left one.
		Material lConveyerMaterial = pJumpMapPlatform.aConveyerSpeed > 0 ? pMap.aRightConveyerMaterial : pMap.aLeftConveyerMaterial;
		for (int i = 0; i < vRailRenderers.Length; i++) {
			if (vRailRenderers[i] != null && vRailRenderers[i].material != lConveyerMaterial) {
				vRailRenderers[i].material = lConveyerMaterial;
			}
		}
	}
	public override void OnDestroyPlatform()
	{
		base.OnDestroyPlatform();
	}

	void Update()
	{
		// This is null after the base OnDestroyPlatform, so pooled conveyers leave their rollers
		// alone.
		if (aJumpMapPlatform == null) {
			return;
		}

		for (int i = 0; i < vRollerTransforms.Length; i++) {
			if (vRollerTransforms[i] != null) {
				vRollerTransforms[i].rotation = aJumpMapPlatform.aConveyerSpeed > 0 ? aMap.aRightConveyerRollerRotation : aMap.aLeftConveyerRollerRotation;
			}
		}
	}
}
