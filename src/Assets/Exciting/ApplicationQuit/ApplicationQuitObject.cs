/*
 * Watches two keys every frame. When either key is released, it quits the application if no scene
 * name is set, or loads the named scene otherwise.
 */
using UnityEngine;

public class ApplicationQuitObject : MonoBehaviour
{
    //----------------------------------------------------------------------
    public string vQuitToSceneName = null;
    public KeyCode vButtonKeyCode1 = KeyCode.Backspace;
    public KeyCode vButtonKeyCode2 = KeyCode.Escape;
    //----------------------------------------------------------------------
    void Start()
    {

    }

    void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so holding a key does not repeat
        // the action.
        if (Input.GetKeyUp(vButtonKeyCode1) || Input.GetKeyUp(vButtonKeyCode2))
        {
            // Null and empty both mean quit. Application.Quit does nothing in the editor, so the
            // log line is the visible sign there.
            if (string.IsNullOrEmpty(vQuitToSceneName) == true)//quit game
            {
                Debug.Log("Application.Quit() - " + this);
                Application.Quit();
            }
            else//change scene
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(vQuitToSceneName);
            }
        }
    }
    //----------------------------------------------------------------------
}
