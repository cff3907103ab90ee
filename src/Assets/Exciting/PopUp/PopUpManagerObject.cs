/*
 * Registers itself with PopUpManager.main while enabled and unregisters when disabled, so the
 * manager can close it. Closing just deactivates the GameObject, and that deactivation unregisters
 * it through OnDisable.
 */
using UnityEngine;

public class PopUpManagerObject : MonoBehaviour, IPopUpItem
{
    //----------------------------------------------------------------------
    void OnEnable()
    {
        if (PopUpManager.main != null)
        {
            PopUpManager.main.AddItem(this);
        }
    }

    void OnDisable()
    {
        if (PopUpManager.main != null)
        {
            PopUpManager.main.RemoveItem(this);
        }
    }

    public void ClosePopUp()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Always reports success, since deactivation here cannot be refused.
    /// </summary>
    public bool TryClosePopUp()
    {
        gameObject.SetActive(false);
        return true;
    }
    //----------------------------------------------------------------------
}
