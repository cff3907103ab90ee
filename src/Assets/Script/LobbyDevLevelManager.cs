/*
 * Links the difficulty panel's buttons to the game balance setting. Start gathers each child of
 * the panel's first slot and marks the current balance number. SetdifficultyLevel loads a new
 * balance and gives the chosen button sprite 0 and every other button sprite 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyDevLevelManager : MonoBehaviour {

    public List<LobbyButtonDevLevel> buttons;

    public int currentDiff;
	// Use this for initialization
	void Start () {
        GameObject IconSlot = LobbyClassBridge.lobbyManager.SelectPannal(LobbyPanel.PanalType.Difficulty).transform.GetChild(0).gameObject;
        // Appends to the serialized list, so buttons set in the Inspector stay ahead of the
        // gathered ones.
        for (int i = 0; i < IconSlot.transform.childCount; i++)
        {
            buttons.Add(IconSlot.transform.GetChild(i).GetComponent<LobbyButtonDevLevel>());
            
        }
        SetIconStatus(GameManager.main.aBalanceNo);
    }
	
    public void SetdifficultyLevel(int id)
    {
        currentDiff = id;
        GameManager.main.LoadBalance(id);
        SetIconStatus(id);
    } 
    void SetIconStatus(int id)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            // With four buttons and id 2, button 2 gets index 0 and buttons 0, 1 and 3 get index
            // 1; an id out of range gives every button index 1.
            if (i == id)
                buttons[id].SpriteSwarp(0);
            else
                buttons[i].SpriteSwarp(1);
        }
    } 
}
