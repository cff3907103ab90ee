/*
 * Forwards event calls to the assigned StagePlayer and its stage view, turning string or number
 * arguments into character-view changes, screen fades, event-camera moves, cutscenes, touch-input
 * calls, warp points and effects. The fade, camera, cutscene and touch handlers do nothing while
 * the player's aIsSyncUpdating flag is set. The rotation, warp-point and effect handlers run
 * regardless of that flag.
 */
using UnityEngine;

public class StagePlayerEventHandler : MonoBehaviour {
	public StagePlayer vPlayer;
	public Transform vEventCameraParent;
	public Transform vEventCameraPositionRoot;
	public Transform vEventCameraDirectionRoot;

	/// <summary>
	/// Missing references are only logged; the component stays enabled, so a null field fails later
	/// when a handler first uses it.
	/// </summary>
	void Awake() {
		if (vPlayer == null) {
			Debug.LogError("vPlayer is empty - " + this);
		}

		if (vEventCameraParent == null) {
			Debug.LogError("vEventCameraParent is empty - " + this);
		}

		if (vEventCameraPositionRoot == null) {
			Debug.LogError("vEventCameraPositionRoot is empty - " + this);
		}

		if (vEventCameraDirectionRoot == null) {
			Debug.LogError("vEventCameraDirectionRoot is empty - " + this);
		}
	}

	public void RotatePC(string vector) {
		switch (vector) {
		// Any unrecognized string, null included, falls through to Back, which passes 0.5 where
		// every other case passes 0.25.
		default:
		case "Back":
			vPlayer.SetCharacterView(StagePlayer.CharacterView.Back, 0.5F);
			break;
		case "Front":
			vPlayer.SetCharacterView(StagePlayer.CharacterView.Front, 0.25F);
			break;
		// "PrePos" has no view of its own and maps to the Side view.
		case "PrePos":
			vPlayer.SetCharacterView(StagePlayer.CharacterView.Side, 0.25F);
			break;
		case "Left":
			vPlayer.SetCharacterView(StagePlayer.CharacterView.Left, 0.25F);
			break;
		case "Right":
			vPlayer.SetCharacterView(StagePlayer.CharacterView.Right, 0.25F);
			break;
		}
	}

	public void RotateByScreenPos() {
		vPlayer.SetCharacterView(StagePlayer.CharacterView.OppositeSide, 0.25F);
	}

	public void ScreenAction(string state) {
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		switch (state) {
		case "FadeOut":
			vPlayer.aStage.vView.vPlayerSkillFading.FadeOut(true);
			break;
		case "FadeIn":
			vPlayer.aStage.vView.vPlayerSkillFading.FadeOut(false);
			break;
		}
	}

	public void FollowCam(float transTime) {
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		// Hands all three inspector transforms and the transition time to the view; ReturnCam
		// undoes this through ResetEventCamera.
		vPlayer.aStage.vView.SetEventCamera(vEventCameraParent, vEventCameraPositionRoot, vEventCameraDirectionRoot, transTime);
	}

	public void ReturnCam(float transTime) {
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		vPlayer.aStage.vView.ResetEventCamera(transTime);
	}

	public void PlayCutscene(int pCutsceneIdx){
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		vPlayer.PlayCutscene(pCutsceneIdx);
	}

	public void GetTouchTouchInputStart() {
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		vPlayer.GetTouchTouchInputStart();
	}

	public void GetTouchTouchInputEnd() {
		if (vPlayer.aIsSyncUpdating) {
			return;
		}

		vPlayer.GetTouchTouchInputEnd();
	}

	public void WarpPoint() {
		vPlayer.SetWarpPoint();
	}

	public void PlayEventFx(int pEventIdx){
		vPlayer.PlayEventFx(pEventIdx);
	}
}
