/*
 * Controls one row of the lobby ranking list. It swaps the row's material between an own-row and
 * an other-row look and moves the row into a target slot. When the row is the player's, it also
 * plays animator triggers, sound and effects. Start must run before StartAction or PannalAction,
 * since it looks up the lobby manager and the animator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour
{
    #region Fields
    private LobbyManager lobbyManager;

    public int slotAddress;
    public RectClampText userNameText;
    public Text rankText;
    public Text maxHeightText;
    public Text skill1CountText;
    public Text skill2CountText;
    public Image characterIconImage;
    public LocalizingText[] localizingTexts;
    public GameObject renderMesh;
    public Renderer pannalRend;
    public GameObject canvasRoot;

    private Animator anim;
    private Material[] pannalMaterials;
    #endregion

    #region Methods
    void Start()
    {
        GameObject lobbySystem = GameObject.Find("LobbySystem");
        lobbyManager = lobbySystem.GetComponent<LobbyManager>();
        Initailize();
    }

    /// <summary>
    /// The animator is taken from the first child's first child, so the prefab must keep that
    /// hierarchy.
    /// </summary>
    private void Initailize()
    {
        anim = transform.GetChild(0).GetChild(0).GetComponent<Animator>();
    }

    public void SetPannalColor(bool isMine)
    {
        // The original materials are cached once, since assigning sharedMaterial replaces the
        // renderer's material array. Index 1 is the player's look and index 0 the others'; at
        // least two are needed.
        if (pannalMaterials == null)
            pannalMaterials = pannalRend.sharedMaterials;
        if (isMine)
            pannalRend.sharedMaterial = pannalMaterials[1];
        else
            pannalRend.sharedMaterial = pannalMaterials[0];
    }

    public void StartAction(bool isMine)
    {
        if (isMine)
            anim.SetTrigger("ActionA");
    }

    public IEnumerator PannalAction(GameObject targetRoot, bool isMine)
    {
        SetPannalColor(isMine);
        float distance = 1f;
        GameObject targetPos;

        if (isMine)
        {
            targetPos = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
            lobbyManager.StartCoroutine(lobbyManager.VfxCaster(10, targetPos, new Vector3(90f, 0f, 0f), 1f, false, false));
            lobbyManager.lobbySound.PlayOnListPositionAudioClip();
            anim.SetTrigger("ActionLoop");
        }

        // Distance is measured before each move, so the loop ends at the first frame that starts
        // within 0.01. At 60 fps the factor is about 0.0167 × 16.7 ≈ 0.28 of the remaining gap per
        // frame.
        do
        {
            yield return null;
            distance = Vector3.Distance(transform.position, targetRoot.transform.position);
            transform.position = Vector3.Lerp(transform.position, targetRoot.transform.position, Time.deltaTime * (1000f * Time.deltaTime));
        } while (distance > 0.01f);

        // Parenting to the target and zeroing the local position removes the leftover gap the lerp
        // never closes.
        transform.SetParent(targetRoot.transform);
        transform.localPosition = Vector3.zero;

        if (isMine)
            anim.SetTrigger("ActionB");

        yield return new WaitForSeconds(0.1f);

        if (isMine)
        {
            targetPos = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
            lobbyManager.StartCoroutine(lobbyManager.VfxCaster(10, targetPos, new Vector3(90f, 0f, 0f), 1f, false, false));
        }
    }
    #endregion
}
