/*
 * Steps the lobby's selected character to the next or previous type, chosen by type, but only when
 * the lobby control has such a neighbour. On a step it plays effects and the change sound, then
 * refreshes the shown character info. With no neighbour, the press gives only the base click sound
 * and the mesh animation. ChangeAction is public, so other code can step in either direction
 * regardless of this button's own type.
 */
using UnityEngine;
using UnityEngine.UI;
using FyberPlugin;
using UnityEngine.EventSystems;

public class ButtonCharChange : ButtonMain
{

    public enum ButtonType
    {
        Right,
        Left
    }

    public Animator meshAnim;
    public ButtonType type;
    public GameObject vfxTarget;
    public bool infoButton;
    public float activeduration = 0.3f;

    // ActiveButton
    public Sprite baseImg;
    public Sprite pressImg;
    public Image img;

    void Start()
    {
    }

    protected override void ButtonAction()
    {
        ChangeAction(type);
    }

    public void ChangeAction(ButtonType type)
    {
        switch (type)
        {
            case ButtonType.Right:
                // A null neighbour means the end of the list, and selection, effects and the info
                // refresh are all skipped.
                if (LobbyClassBridge.lobbyControl.GetNextTypeCharacter(LobbyClassBridge.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyControl.SelectNextTypeCharacter();
                    PlayVfx();
                    LobbyClassBridge.lobbyControl.SetSelectedCharacterInfo();
                }
                break;
            case ButtonType.Left:
                if (LobbyClassBridge.lobbyControl.GetPrevTypeCharacter(LobbyClassBridge.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyControl.SelectPrevTypeCharacter();
                    PlayVfx();
                    LobbyClassBridge.lobbyControl.SetSelectedCharacterInfo();
                }
                break;
        }
    }

    private void CostumeSwitch()
    {
    }

    /// <summary>
    /// Button states are checked first. A non-info button also runs the duration counter, plays
    /// effect 0 on vfxTarget turned 180 degrees around Y, and resets actors[2] to no rotation.
    /// Effect 4 lasts activeduration plus half a second, which is 0.8 s with the default 0.3.
    /// </summary>
    void PlayVfx()
    {
        LobbyManager lobbyManager = LobbyClassBridge.lobbyManager;

        lobbyManager.ChkButtonState();

        if (!infoButton)
        {
            lobbyManager.DurationCounter(activeduration);
            lobbyManager.StartCoroutine(LobbyClassBridge.lobbyManager.VfxCaster(0, vfxTarget, new Vector3(0, 180, 0), 0.3f, false, true));
            lobbyManager.actors[2].transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + 0.5f, false, true));
        lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90, 0, 0), 0.5f, false, true));

        lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
    }

    protected override void PointerDownAction()
    {
        // Right fires trigger ActionA and Left fires ActionB; without a mesh animator, no trigger
        // is fired.
        if (meshAnim != null)
        {
            switch (type)
            {
                case ButtonType.Right:
                    meshAnim.SetTrigger("ActionA");
                    break;
                case ButtonType.Left:
                    meshAnim.SetTrigger("ActionB");
                    break;
            }
        }
        if (pressImg != null)
        {
            img.sprite = pressImg;
        }
    }

    protected override void PointerUpAction()
    {
        if (pressImg != null)
        {
            // The base sprite is restored only when a press sprite exists, which mirrors the check
            // made on press.
            img.sprite = baseImg;
        }
    }
}
