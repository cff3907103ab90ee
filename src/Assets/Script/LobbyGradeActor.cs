/*
 * Shows a rank badge in the lobby. On start it turns the player's current or previous grade from
 * RankInfo into an index counted down from the configured grade count. It picks a mesh by index
 * band and a material by exact index, then clears every slot and fills only the last one.
 * Pre-grade actors also set the animator's "isPre" flag. SetPreGradeActor later switches the badge
 * to the current grade, GradeAction fires the animation trigger, and CastingVfx starts an effect
 * coroutine on the sixth slot's object.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyGradeActor : MonoBehaviour {

    Animator anim;

    public List<Mesh> meshSrc;
    public List<Material> matSrc;

    public List<MeshFilter> meshSlot;
    public List<Renderer> matSlot;


    public bool isPreGrade = false;

    RankInfo rankInfo;




    Mesh rendMesh;
    Material rendMat;
    

    

    

    /// <summary>
    /// Runs before Start, so anim and rankInfo are set before Initailize reads them; needs an
    /// object named "LobbySystem" and a child at index 0.
    /// </summary>
    void Awake()
    {
        GameObject lobbySysmte = GameObject.Find("LobbySystem");
        this.anim = transform.GetChild(0).GetComponent<Animator>();

        this.rankInfo = lobbySysmte.GetComponent<RankInfo>();
    }
	// Use this for initialization
	void Start () {
        Initailize();

		
	}

    void Initailize()
    {
        if (isPreGrade)
        {
            // With a count of 30 and grade 3, the index is 27, which selects meshSrc[5] and
            // matSrc[27].
            SetRenderer(GameConfig.get.aGameRankingGradeCount - rankInfo.aPreGrade);
            anim.SetBool("isPre", true);
        }
        else
            SetRenderer(GameConfig.get.aGameRankingGradeCount - rankInfo.aCurrentGrade);
    }

    void SetRenderer(int grade)
    {
        SetRendMesh(grade);
        SetRendMaterial(grade);

        for(int i = 0; i < meshSlot.Count; i++)
        {
            meshSlot[i].mesh = null;
            matSlot[i].material = null;
        }

        // The last index is taken from meshSlot.Count for both lists, so matSlot must be at least
        // as long as meshSlot.
        meshSlot[meshSlot.Count - 1].mesh = rendMesh;
        matSlot[meshSlot.Count - 1].material = rendMat;
    }

    void SetRendMesh(int grade)
    {
        // Indices below 25 share a mesh per band of five, 25 to 27 share one, and 28 and 29 each
        // have their own; above 29 the previous rendMesh stays.
        if (grade < 5)
            rendMesh = meshSrc[0];
        else if (grade < 10)
            rendMesh = meshSrc[1];
        else if (grade < 15)
            rendMesh = meshSrc[2];
        else if (grade < 20)
            rendMesh = meshSrc[3];
        else if (grade < 25)
            rendMesh = meshSrc[4];
        else if (grade <= 27)
            rendMesh = meshSrc[5];
        else if (grade == 28)
            rendMesh = meshSrc[6];
        else if (grade == 29)
            rendMesh = meshSrc[7];
    }

    void SetRendMaterial(int grade)
    {
            // The index is used directly, so matSrc needs one entry per possible index.
            rendMat = matSrc[grade];
    }

    public void SetPreGradeActor()
    {
       SetRenderer(GameConfig.get.aGameRankingGradeCount - rankInfo.aCurrentGrade);
    }

    public void GradeAction()
    {
        anim.SetTrigger("Action");      
    }

    public void CastingVfx(int id)
    {
        switch (id)
        {
            case 0:
                LobbyClassBridge.lobbyManager.StartCoroutine(
                LobbyClassBridge.lobbyManager.VfxCaster(LobbyManager.Vfxlist.GradeUpC, meshSlot[5].gameObject, Vector3.zero, 10f));               
                break;
            case 1:
                LobbyClassBridge.lobbyManager.StartCoroutine(
                LobbyClassBridge.lobbyManager.VfxCaster(LobbyManager.Vfxlist.ScoreUp, meshSlot[5].gameObject, Vector3.zero, 10f));
                break;
            // Any id other than 0 or 1 starts no effect.
            default:
                break;
            
        }
    }

}
