/*
 * Quit confirmation popup that LoadingControl toggles with the back keys: Quit exits through
 * GameManager, and Cancel only hides the popup.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


public class PopupQuitLoading : MonoBehaviour
{
    #region 커스텀 메소드

    public void OnClickQuit()
    {
        
        //게임 종료 처리
        GameManager.main.QuitApp();
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
