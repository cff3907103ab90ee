/*
 * Starts one of two more-game actors, showing the chosen one and hiding the other. isMoreOn is set
 * here and cleared when an actor is clicked, so MoreAction ignores requests while a sequence runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoreGameCtr : MonoBehaviour {
    public MoreGamesEventActor moreActorR;
    public MoreGamesEventActor moreActorL;

    public bool isMoreOn = false;
    public List<LocalizingText> localText;

    public enum Direction
    {
        Right,
        Left,
    }

    // Use this for initialization
    void Start () {

    }
    public void MoreActionCast(Direction dir)
    {
        MoreGamesEventActor selObj = null;
        MoreGamesEventActor otObj = null;
        isMoreOn = true;

        switch (dir)
        {
            case Direction.Right:
                selObj = moreActorR;
                otObj = moreActorL;
                break;
            case Direction.Left:
                selObj = moreActorL;
                otObj = moreActorR;
                break;
        }


        selObj.gameObject.SetActive(true);
        selObj.ActionStart();
        otObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Id 0 picks the right actor, and any other value picks the left.
    /// </summary>
    public void MoreAction(int id)
    {
        if (!isMoreOn)
        {
            if (id == 0)
                MoreActionCast(Direction.Right);
            else
                MoreActionCast(Direction.Left);
        }
    }
    /// <summary>
    /// Asks each listed localized text to update itself.
    /// </summary>
    public void UpdateLocalTex()
    {
        for(int ii=0; ii<localText.Count;ii++)
        {
            localText[ii].UpdateText();
        }
    }

}
