/*
 * Handles pointer input for a lobby UI button whose behaviour is picked by currentType. A press
 * runs ButtonAction, which acts only when lobbyManager.delayTime is at or below zero. It then
 * branches on lobbyManager.currentState and the button type, changing character selection, lobby
 * state, effects and sounds through the LobbyManager found at Start. A release runs OnPointerUp
 * without that gate: it sends the release half of the two rotation buttons and then fires the
 * release trigger via AnimTrigger(-1), which maps press and release to animator trigger names held
 * in the actions list. Start must run before any pointer event, since every path dereferences
 * lobbyManager or buttonAnim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

//--Button Class
public class LobbyButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// The enum value selects the case taken in ButtonAction and OnPointerUp; Grade has no case in
    /// either, so a Grade button only plays its release trigger.
    /// </summary>
    public enum buttonType
    {
        GameStart = 0,
        PlayerInfo = 1,
        Ranking = 2,
        ArrowAR = 3,
        ArrowAL = 4,
        ArrowDn = 5,
        ArrowUp = 6,
        RotationR = 7,
        RotationL = 8,
        Grade = 9,
    }

    public buttonType currentType;
    /// <summary>
    /// Animator trigger names. Index 0 is the press trigger, and index 1 is the press trigger while
    /// isOn when there are two or more entries. Index 2 is the release trigger; with exactly two
    /// entries index 1 doubles as the release trigger, and with one entry a release fires nothing.
    /// </summary>
    public List<string> actions;
    public Animator buttonAnim;
    /// <summary>
    /// Checked by GameStart, PlayerInfo and Ranking before acting, and by AnimTrigger to choose
    /// actions[1]; in this class only the Ranking branches set it.
    /// </summary>
    public bool isOn;
    private LobbyManager lobbyManager;
    /// <summary>
    /// Passed to lobbyManager.DurationCounter on most successful presses and added to the duration
    /// of effect 4, e.g. 0.8 gives 1.3 in the Lobby arrows and 1.8 in the fallback ArrowDn.
    /// </summary>
    public float activeduration;
    /// <summary>
    /// Written straight into lobbyManager.delayTime when the Ranking list closes, so ButtonAction
    /// on any button sharing that manager does nothing until the value is at or below zero again.
    /// </summary>
    public float deactiveduration;
    public int targetPannal;

    // Use this for initialization
    void Start()
    {
        // GameObject.Find returns null when no active object is named LobbySystem, and the
        // GetComponent call then throws, leaving lobbyManager unset.
        var lobbySystem = GameObject.Find("LobbySystem");
        lobbyManager = lobbySystem.GetComponent<LobbyManager>();
        // Replaces any Animator assigned in the Inspector with the one on the first child; the
        // button needs at least one child or GetChild throws.
        buttonAnim = transform.GetChild(0).GetComponent<Animator>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses go through the delayTime and state checks in ButtonAction; the release handling
        // below has no such checks.
        ButtonAction();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameObject particle = null;

        // Only the rotation buttons have release work. They pair with the press cases in
        // ButtonAction, which sent -1 or 1 to ActorAction for actor 2, by sending 0 with the same
        // direction flag and casting effect 5 or 6 with the last two flags swapped.
        switch (currentType)
        {
            case buttonType.RotationR:
                lobbyManager.ActorAction(2, 0, true);
	            particle = this.gameObject;
                lobbyManager.StartCoroutine(lobbyManager.VfxCaster(5, particle, new Vector3(0, 0, 0), 0f, false, true));
                lobbyManager.lobbySound.PlayOnTurnSwitchOffAudioClip();
                break;
            case buttonType.RotationL:
                lobbyManager.ActorAction(2, 0, false);
	            particle = this.gameObject;
                lobbyManager.StartCoroutine(lobbyManager.VfxCaster(6, particle, new Vector3(0, 0, 0), 0f, false, true));
                lobbyManager.lobbySound.PlayOnTurnSwitchOffAudioClip();
                break;
        }

        // Runs for every button type on release, whatever the lobby state or delayTime, so the
        // release animation plays even when the press was ignored.
        AnimTrigger(-1);
    }

    //Animation control by trigger
    private void AnimTrigger(int value)
    {
        // No trigger is set while the Animator is not initialized.
        if (buttonAnim.isInitialized)
        {
            // Only positive values count as a press, so AnimTrigger(0) from the GameStart purchase
            // path takes the release branch. Example with actions {Press, PressOn, Release}: value
            // 1 fires Press, or PressOn when isOn is true; value -1 or 0 fires Release.
            if (value > 0)
            {
                if (actions.Count > 1)
                {
                    if (isOn)
                    {
                        buttonAnim.SetTrigger(actions[1]);
                    }
                    else
                    {
                        buttonAnim.SetTrigger(actions[0]);
                    }
                }
                else
                {
                    buttonAnim.SetTrigger(actions[0]);
                }
            }
            else
            {
                // With exactly two entries actions[1] serves as the release trigger; with a single
                // entry neither condition holds and nothing fires.
                if (actions.Count > 2)
                {
                    buttonAnim.SetTrigger(actions[2]);
                }
                else if (actions.Count != 1)
                {
                    buttonAnim.SetTrigger(actions[1]);
                }
            }
        }
    }

    /// <summary>
    /// Started through lobbyManager.StartCoroutine, so it runs on the manager's object and stops if
    /// that object is disabled or destroyed. After pDuration seconds of scaled time it calls
    /// GameManager.main.StartGame.
    /// </summary>
    private IEnumerator _StartGame( float pDuration )
	{
		yield return new WaitForSeconds( pDuration );
		GameManager.main.StartGame( );
	}

    public void ButtonAction()
    {
        GameObject particle = null;
        // Every press is ignored while lobbyManager.delayTime is above zero; the Ranking close
        // path sets that value from deactiveduration.
        if (lobbyManager.delayTime <= 0f)
        {
            // Lobby and preLobby share one set of cases. PlayerInfo allows only the type arrows,
            // Ranking only closing the list, and any other state only the ArrowDn case at the end.
            if (lobbyManager.currentState == LobbyManager.UiState.Lobby || lobbyManager.currentState == LobbyManager.UiState.preLobby)
            {
                switch (currentType)
                {
                    case buttonType.GameStart:
                        // The click sound plays before the selection check, so it is heard even
                        // when neither inner branch runs, as when the selection is valid but
                        // aLobbyWaitTime is still above zero.
                        if (isOn == false)
                        {
                            lobbyManager.lobbySound.PlayOnStartClickAudioClip();

                            // A false result opens the character purchase popup and switches to
                            // the Purchase state instead of starting. AnimTrigger(0) counts as a
                            // release, so it fires the release trigger rather than the press one.
                            if (lobbyManager.lobbyControl.UpdatePlayerCharacterSelection() == false)
                            {
                                AnimTrigger(0);
                                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
                                LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Purchase);
                            }
                            else if (lobbyManager.aLobbyWaitTime <= 0f)
                            {
                                AnimTrigger(1);
                                lobbyManager.DurationCounter(activeduration);
                                // Moves the lobby to GameStart, so later presses fall through to
                                // the last branch of this method; the game itself starts only when
                                // _StartGame finishes waiting vGameStartDelay.
                                lobbyManager.SetState(LobbyManager.UiState.GameStart);

                                lobbyManager.StartCoroutine(lobbyManager.VfxCaster( 7, lobbyManager.gameObject, Vector3.zero, 3, false, false ));
                                lobbyManager.StartCoroutine(_StartGame( lobbyManager.lobbyControl.vGameStartDelay));
                                lobbyManager.lobbySound.PlayOnStartSfxAudioClip();
                            }
                        }

                        break;
                    case buttonType.PlayerInfo:
                        if (isOn == false)
                        {
                            AnimTrigger(1);
                            lobbyManager.DurationCounter(activeduration);
                            // Opens the player info popup and then enters the PlayerInfo state,
                            // where only the ArrowAR and ArrowAL cases react.
                            LobbyClassBridge.lobbyManager.StateChanger(LobbyButtonSprite.buttonType.CharInfo, LobbyPanel.PanalType.PopUpPlayerInfo, 0, 0);
                            lobbyManager.SetState(LobbyManager.UiState.PlayerInfo);
                        }

                        break;
                    case buttonType.Ranking:
                        if (isOn == false)
                        {
                            isOn = true;
                            // The Animator bool IsOn is driven directly here instead of through
                            // actions and AnimTrigger.
                            buttonAnim.SetBool("IsOn", true);
                            lobbyManager.SetState(LobbyManager.UiState.Ranking);
                            lobbyManager.DurationCounter(activeduration);
                            lobbyManager.lobbySound.PlayOnListSwitchAudioClip();
                            lobbyManager.lobbySound.PlayOnListOpenAudioClip();
                        }

                        break;
                    case buttonType.ArrowAR:
                        // The press animation plays even when there is no next character;
                        // selection, effects, sound and the reset of actor 2 all wait for the
                        // non-null check.
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetNextTypeCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectNextTypeCharacter();
                            lobbyManager.DurationCounter(activeduration);
                             // The effect anchor is the first child of the button's first child,
                             // so this path needs a child that has its own child.
                             particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(0, particle, new Vector3(0, 180, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
                            // Resets actor 2 to the identity rotation, undoing any turn made with
                            // the rotation buttons, which also drive actor 2.
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);
                        }

                        break;
                    case buttonType.ArrowAL:
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetPrevTypeCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectPrevTypeCharacter();
                            lobbyManager.DurationCounter(activeduration);
                            particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(1, particle, new Vector3(0, 180, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);

                        }
                        break;
                    // ArrowDn and ArrowUp step through ranks with the same pattern as the type
                    // arrows but play the skin-change sound; ArrowUp casts effect 3 with no Y
                    // rotation where the other arrows use 180.
                    case buttonType.ArrowDn:
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetPrevRankCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectPrevRankCharacter();
                            lobbyManager.DurationCounter(activeduration);
                            particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(2, particle, new Vector3(0, 180, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeSkinAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);

                        }
                        break;
                    case buttonType.ArrowUp:
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetNextRankCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectNextRankCharacter();
                            lobbyManager.DurationCounter(activeduration);
                            particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(3, particle, new Vector3(0, 0, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeSkinAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);

                        }
                        break;
                    // Press half of the rotation pair: actor 2 gets -1 for right and 1 for left,
                    // and OnPointerUp later sends 0.
                    case buttonType.RotationR:
                        AnimTrigger(1);
                        lobbyManager.ActorAction(2, -1, true);
			            particle = this.gameObject;
                        lobbyManager.StartCoroutine(lobbyManager.VfxCaster(5, particle, new Vector3(0, 0, 0), 0f, true, false));
                        lobbyManager.lobbySound.PlayOnTurnSwitchOnAudioClip();
                        break;
                    case buttonType.RotationL:
                        AnimTrigger(1);
                        lobbyManager.ActorAction(2, 1, false);
			            particle = this.gameObject;
                        lobbyManager.StartCoroutine(lobbyManager.VfxCaster( 6, particle, new Vector3(0,180,0), 0f, true, false ));
                        lobbyManager.lobbySound.PlayOnTurnSwitchOnAudioClip();
                        break;
                }
            }
            else if (lobbyManager.currentState == LobbyManager.UiState.PlayerInfo)
            {
                switch (currentType)
                {
                    case buttonType.ArrowAR:
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetNextTypeCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectNextTypeCharacter();
                            lobbyManager.DurationCounter(activeduration);
                             particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(0, particle, new Vector3(0, 180, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);

                        }

                        break;
                    case buttonType.ArrowAL:
                        AnimTrigger(1);
                        if (lobbyManager.lobbyControl.GetPrevTypeCharacter(lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                        {
                            lobbyManager.lobbyControl.SelectPrevTypeCharacter();
                            lobbyManager.DurationCounter(activeduration);
                             particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(1, particle, new Vector3(0, 180, 0),0.3f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),0.5f, false, true));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);

                        }
                        break;
                }
            }
            else if (lobbyManager.currentState == LobbyManager.UiState.Ranking)
            {
                // This branch acts only while isOn is false, and Ranking is the only type handled
                // here.
                if (isOn == false)
                {
                    switch (currentType)
                    {
                        case buttonType.Ranking:
                            buttonAnim.SetBool("IsOn", false);
                            isOn = true;
                            // Sets delayTime directly instead of calling DurationCounter, blocking
                            // every later press until delayTime is back at or below zero.
                            lobbyManager.delayTime = deactiveduration;
                            lobbyManager.SetState(LobbyManager.UiState.Lobby);
                            lobbyManager.lobbySound.PlayOnListSwitchAudioClip();
                            lobbyManager.lobbySound.PlayOnListCloseAudioClip();
                            break;
                    }
                }
            }
            else
            {
                // Any other state, such as GameStart or Purchase, leaves only ArrowDn active.
                // Unlike the Lobby case it neither checks nor changes the rank selection, uses
                // longer effect durations (activeduration + 1.0 for effect 4, 3 for effect 11) and
                // passes false as the last effect flag.
                switch (currentType)
                {
                    case buttonType.ArrowDn:
                        {
                            AnimTrigger(1);
                            lobbyManager.DurationCounter(activeduration);
                            particle = gameObject.transform.GetChild(0).GetChild(0).gameObject;
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(2, particle, new Vector3(0, 180, 0),0.3f, false, false));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 1.0f, false, false));
							lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90f, 0, 0),3f, false, false));

                            lobbyManager.ChkButtonState();
                            lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
                            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Ids 17 and 18 both fire the ReturnStay trigger directly, bypassing actions and the
    /// isInitialized check; every other id does nothing.
    /// </summary>
    public void ButtonExitAction(int id)
    {
        switch (id)
        {
            case 17:
                buttonAnim.SetTrigger("ReturnStay");
                break;
            case 18:
                buttonAnim.SetTrigger("ReturnStay");
                break;
        }
    }
}
