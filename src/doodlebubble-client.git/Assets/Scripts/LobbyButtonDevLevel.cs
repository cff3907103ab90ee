/*
 * Test-only lobby button that sets a difficulty level. When test balance buttons are off in the
 * config, it deactivates itself in Awake. Otherwise it finds the lobby managers, uses its sibling
 * index as its id, and on press plays an animation trigger and passes that id to the dev level
 * manager while the lobby is idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class LobbyButtonDevLevel : MonoBehaviour, IPointerDownHandler,IPointerUpHandler {

	public enum buttonType
	{
		difficulty
	}

	public buttonType currentType;

	Image image;
	LobbyManager lobbyManager;
	LobbyDevLevelManager lobbyDevLevelManager;
	Animator anim;
	public List<Sprite> sprites;
	public Text btnText;


	public int targetPannal;
	public int id;
	// Use this for initialization
	void Awake () {
        // Deactivates before any lookups, so the handlers below never run with unset fields.
        if (GameConfig.get.aIsTestBalanceButton == false)
        {
            this.gameObject.SetActive(false);
            return;
        }

		GameObject lobbyControl = GameObject.Find("LobbySystem");
		lobbyManager = lobbyControl.GetComponent<LobbyManager>();
		lobbyDevLevelManager = lobbyControl.GetComponent<LobbyDevLevelManager>();

		anim = GetComponent<Animator>();
		image = GetComponent<Image>();
		// The sibling index becomes the level id, so the order of buttons under their parent
		// decides which level each sets.
		id = transform.GetSiblingIndex();
		Initialize();
	}
	

    public void OnPointerDown(PointerEventData eventData)
    {
        anim.SetTrigger("ActionA");
		this.ButtonAction();


    }

    public void OnPointerUp(PointerEventData eventData)
    {
        anim.SetTrigger("ActionB");
    }


    void ButtonAction()
    {
		// Presses are ignored unless the lobby is in its Lobby state.
		if (lobbyManager.currentState == LobbyManager.UiState.Lobby)
		{
			switch ((int)currentType)
			{
				case((int)buttonType.difficulty):
					lobbyManager.lobbySound.PlayOnClickButton ();
					lobbyDevLevelManager.SetdifficultyLevel(id);
					break;
			}

        }
    }

	public void SpriteSwarp(int target)
	{
		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		image.sprite = sprites[target];
	}

    void Initialize()
    {
        switch ((int)currentType)
        {
            case (int)buttonType.difficulty:

            // NoLimit mode shows sprite 1 and any other mode sprite 0, so sprites needs at least
            // two entries.
            if (GameManager.main.aGameMode == GameMode.NoLimit)
            {
                image.sprite = sprites[1];
            }
            else
            {
                image.sprite = sprites[0];
            }
            break;
                
        }
    }
}
