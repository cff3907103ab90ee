/*
 * Plays the lobby's sound effects when other lobby code and UI events request them, with one
 * public method per event. Every clip except the character turn loop goes through vUiAudioSource
 * with PlayOneShot, so quick repeated clicks overlap instead of cutting each other off.
 * vCharacterAudioSource is used only for the looping character turn sound.
 * PlayOnTurnSwitchOnAudioClip starts that loop, and it keeps playing until
 * PlayOnTurnSwitchOffAudioClip stops it. Awake only reports unassigned references and changes no
 * state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbySound : MonoBehaviour
{
	public LobbyManager vLobbyManager;
	/// <summary>
	/// Reserved for the looping turn sound; its clip and loop flag are overwritten each time the
	/// turn sound starts.
	/// </summary>
	public AudioSource vCharacterAudioSource;
	/// <summary>
	/// Shared by every one-shot effect in this class, so stopping it silences all one-shots still
	/// playing on it.
	/// </summary>
	public AudioSource vUiAudioSource;

	public AudioClip vOnChangeCharacterAudioClip;
	public AudioClip vOnChangeSkinAudioClip;

	public AudioClip vOnTurnSwitchOnAudioClip;
	public AudioClip vOnTurnCharacterAudioClip;
	public AudioClip vOnTurnSwitchOffAudioClip;

	public AudioClip vOnStartClickAudioClip;
	public AudioClip vOnStartSfxAudioClip;

	public AudioClip vOnListSwitchAudioClip;
	public AudioClip vOnListOpenAudioClip;
	public AudioClip vOnListCloseAudioClip;
	public AudioClip vOnListPositionAudioClip;

	public AudioClip lobbyvBtnClick;
	public AudioClip lobbyvSfxLevel;
	public AudioClip lobbyUnlock;
	public AudioClip lobbySuccess;
	public AudioClip lobbyPopup;
	public AudioClip lobbyPopupPaper;
	public AudioClip lobbyPopupGoldNotics;
	public AudioClip lobbyPopupGoldFail;
	public AudioClip lobbyPopupGoldSucces;

	public AudioClip lobbyToggleBtnClick;
	public AudioClip lobbyMissionBtnClick;
	public AudioClip lobbyMissionVSClip;
	public AudioClip lobbyAttendanceCompleteClip;
	
	void Awake()
	{
		// These checks only log; the component keeps running, and the play methods still pass the
		// field to the audio source as it is.
		if (vLobbyManager == null) Debug.LogError("vLobbyManager is empty - " + this);
		if (vCharacterAudioSource == null) Debug.LogError("vCharacterAudioSource is empty - " + this);
		if (vUiAudioSource == null) Debug.LogError("vUiAudioSource is empty - " + this);
		if (vOnChangeCharacterAudioClip == null) Debug.LogError("vOnChangeCharacterAudioClip is empty - " + this);
		if (vOnTurnSwitchOnAudioClip == null) Debug.LogError("vOnTurnSwitchOnAudioClip is empty - " + this);
		if (vOnTurnCharacterAudioClip == null) Debug.LogError("vOnTurnCharacterAudioClip is empty - " + this);
		if (vOnTurnSwitchOffAudioClip == null) Debug.LogError("vOnTurnSwitchOffAudioClip is empty - " + this);
		if (vOnStartClickAudioClip == null) Debug.LogError("vOnStartClickAudioClip is empty - " + this);
		if (vOnStartSfxAudioClip == null) Debug.LogError("vOnStartSfxAudioClip is empty - " + this);
		if (vOnListSwitchAudioClip == null) Debug.LogError("vOnListSwitchAudioClip is empty - " + this);
		if (vOnListOpenAudioClip == null) Debug.LogError("vOnListOpenAudioClip is empty - " + this);
		if (vOnListCloseAudioClip == null) Debug.LogError("vOnListCloseAudioClip is empty - " + this);
		if (vOnListPositionAudioClip == null) Debug.LogError("vOnListPositionAudioClip is empty - " + this);
		if (lobbyvBtnClick == null) Debug.LogError("lobbyvBtnClick is empty - " + this);
		if (lobbyvSfxLevel == null) Debug.LogError("lobbyvSfxLevel is empty - " + this);
		if (lobbyUnlock == null) Debug.LogError("lobbyUnlock is empty - " + this);
		if (lobbySuccess == null) Debug.LogError("lobbySuccess is empty - " + this);
		if (lobbyPopup == null) Debug.LogError("lobbyPopup is empty - " + this);
		if (lobbyPopupPaper == null) Debug.LogError("lobbyPopupPaper is empty - " + this);
		if (lobbyPopupGoldNotics == null) Debug.LogError("lobbyPopupGoldNotics is empty - " + this);
		if (lobbyPopupGoldFail == null) Debug.LogError("lobbyPopupGoldFail is empty - " + this);
		if (lobbyPopupGoldSucces == null) Debug.LogError("lobbyPopupGoldSucces is empty - " + this);

	}

	//화면 터치시
	public void PlayOnClickButton()
	{
		// Uses the same clip as the character turn-on click, but does not start the character
		// loop.
		vUiAudioSource.PlayOneShot(vOnTurnSwitchOnAudioClip);
	}

	//캐릭터 전환 버튼
	public void PlayOnChangeCharacterAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnChangeCharacterAudioClip);
	}

	//스킨 변경
	public void PlayOnChangeSkinAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnChangeSkinAudioClip);
	}

	//캐릭터 클릭 
	public void PlayOnTurnSwitchOnAudioClip()
	{
		// The click plays as a one-shot while the character source is set up to repeat the turn
		// clip. That loop keeps going until Stop is called on vCharacterAudioSource, which only
		// PlayOnTurnSwitchOffAudioClip does here.
		vUiAudioSource.PlayOneShot(vOnTurnSwitchOnAudioClip);
		vCharacterAudioSource.clip = vOnTurnCharacterAudioClip;
		vCharacterAudioSource.loop = true;
		vCharacterAudioSource.Play();
	}

	//캐릭터 클릭 해제
	public void PlayOnTurnSwitchOffAudioClip()
	{
		// The loop is stopped first, so the turn sound ends before the release click plays on the
		// UI source.
		vCharacterAudioSource.Stop();
		vUiAudioSource.PlayOneShot(vOnTurnSwitchOffAudioClip);
	}

	//시작 버튼
	public void PlayOnStartClickAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnStartClickAudioClip);
	}

	//시작하기 SFX
	public void PlayOnStartSfxAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnStartSfxAudioClip);
	}

	//리스트 이동
	public void PlayOnListSwitchAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnListSwitchAudioClip);
	}

	//리스트 펼침
	public void PlayOnListOpenAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnListOpenAudioClip);
	}

	//리스트 닫음
	public void PlayOnListCloseAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnListCloseAudioClip);
	}

	//리스트 이동 완성
	public void PlayOnListPositionAudioClip()
	{
		vUiAudioSource.PlayOneShot(vOnListPositionAudioClip);
	}
	//각종버튼
	public void PlayOnListLobbyvBtnClick()
	{
		vUiAudioSource.PlayOneShot(lobbyvBtnClick);
	}
	//캐릭터 능력별강화
	public void PlayOnListlobbyvSfxLevel()
	{
		vUiAudioSource.PlayOneShot(lobbyvSfxLevel);
	}
	//잠금해제시
	public void PlayOnListlobbyUnlock()
	{
		vUiAudioSource.PlayOneShot(lobbyUnlock);
	}
	//캐릭터 스킨선택
	public void PlayOnListlobbySuccess()
	{
		vUiAudioSource.PlayOneShot(lobbySuccess);
	}
	//팝업시 
	public void PlayOnListlobbyPopup()
	{
		vUiAudioSource.PlayOneShot(lobbyPopup);
	}
	//팝업시 종이넘김 소리
	public void PlayOnListlobbyPopupPaper()
	{
		vUiAudioSource.PlayOneShot(lobbyPopupPaper);
	}
	//재화 부족 
	public void PlayOnListlobbyPopupGoldNotics()
	{
		vUiAudioSource.PlayOneShot(lobbyPopupGoldNotics);
	}
	//재화 부족 (커다란 경고 종류)
	public void PlayOnListlobbyPopupGoldFail()
	{
		vUiAudioSource.PlayOneShot(lobbyPopupGoldFail);
	}
	//재화 사용시
	public void PlayOnListlobbyPopupGoldSucces()
	{
		vUiAudioSource.PlayOneShot(lobbyPopupGoldSucces);
	}

	//-------------------------------추가된 사운드
	//로비화면 버튼 클릭시
	public void PlayOnBtnToggle()
	{
		vUiAudioSource.PlayOneShot(lobbyToggleBtnClick);
	}
	//로비의 챌린지 미션버튼
	public void PlayOnMissionBtnClick()
	{
		// Stop on the UI source ends every one-shot still sounding there, so the mission click
		// plays alone instead of on top of earlier clicks.
		vUiAudioSource.Stop();
		vUiAudioSource.PlayOneShot(lobbyMissionBtnClick);
	}
	//챌린지 팝업시
	public void PlayOnMissionVSClip()
	{
		vUiAudioSource.PlayOneShot(lobbyMissionVSClip);
	}
	//챌린지 목표 달성하였을때 
	public void PlayOnAttendanceCompleteClip()
	{
		vUiAudioSource.PlayOneShot(lobbyAttendanceCompleteClip);
	}
}
