/*
 * Hides a set of objects at start and flips each one's active state on every NGUI click; null
 * entries are skipped.
 */
using UnityEngine;



public class ShowButton : MonoBehaviour 
{
//--- Variables ---
    public GameObject[] vShowObjects;

//--- Unity Methods ---
    private void Start()
    {
        ShowObjects(false);
    }

    private void OnClick()
    {
        ToggleObjects();
    }

//--- Methods ---
    public void ShowObjects(bool pIsShow)
    {
        for (int i = 0; i < vShowObjects.Length; ++i)
        {
            if (vShowObjects[i] != null)
            {
                vShowObjects[i].SetActive(pIsShow);
            }
        }
    }

    public void ToggleObjects()
    {
        for (int i = 0; i < vShowObjects.Length; ++i)
        {
            if (vShowObjects[i] != null)
            {
                // Reads activeInHierarchy, so an object whose parent is inactive counts as hidden
                // and gets activated.
                vShowObjects[i].SetActive(!vShowObjects[i].activeInHierarchy);
            }
        }
    }
}
