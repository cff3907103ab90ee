/*
 * Scrolls a texture across a renderer by moving its material's main texture offset every frame. It
 * works on a private copy of the material, so other renderers sharing the original are not moved.
 */
using UnityEngine;



public class ScrollMaterialObject : MonoBehaviour 
{
//--- Variables ---
    public Renderer vScrollRenderer;
    public Texture vScrollTexture;

    public Vector2 vScrollSpeed = new Vector2(1.0f, 1.0f);

    private Material mScrollMaterial;


//--- Properties ---
    public Material aScrollMaterial
    {
        get
        {
            return mScrollMaterial;
        }
    }

//--- Unity Methods ---
    private void Awake()
    {
        if (vScrollRenderer == null)   //"this" is too dangerous
        {
            vScrollRenderer = gameObject.GetComponent<Renderer>();
        }
        if (vScrollRenderer == null)
        {
            Debug.LogError("vScrollRenderer is empty - " + this);
        }

        // The copy is assigned back before the texture is set, so vScrollTexture and the offset
        // changes stay on this renderer; aScrollMaterial exposes that copy.
        vScrollRenderer.material = new Material(vScrollRenderer.material);
        vScrollRenderer.material.mainTexture = vScrollTexture;
        mScrollMaterial = vScrollRenderer.material;
    }

    /// <summary>
    /// The offset grows by vScrollSpeed per second, scaled by TimeUtil.get.aNormalTimeScale. At
    /// speed 1 and scale 1 it moves one texture width per second.
    /// </summary>
    private void Update()
    {
        //update scrolling based texture offset
        mScrollMaterial.mainTextureOffset = new Vector2(mScrollMaterial.mainTextureOffset.x + vScrollSpeed.x * RealTime.deltaTime * TimeUtil.get.aNormalTimeScale,
                                                        mScrollMaterial.mainTextureOffset.y + vScrollSpeed.y * RealTime.deltaTime * TimeUtil.get.aNormalTimeScale);
    }
}
