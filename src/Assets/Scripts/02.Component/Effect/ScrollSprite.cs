/*
 * Floats a sprite along vScrollVector while fading it out over vScrollDelay seconds, then
 * deactivates its object. Show places the sprite and reactivates it, and OnEnable resets the timer
 * so each Show replays the effect.
 */
using UnityEngine;



public class ScrollSprite : MonoBehaviour 
{
//--- Variables ---
    public UISprite vSprite;

    public Vector3 vScrollVector = new Vector3(0.0f, 10.0f, 0.0f);
    public float vScrollDelay = 1.0f;

    private Transform mTransform;
    private float mScrollTimer;
    
//--- Unity Methods ---
    private void Awake()
    {
        if (vSprite == null)
        {
            Debug.LogError("vSprite is empty - " + this);
        }
        mTransform = transform;
    }
    
    private void OnEnable()
    {
        mScrollTimer = 0.0f;
    }

    private void Update()
    {
        mScrollTimer += Time.deltaTime;
        if (mScrollTimer <= vScrollDelay)
        {
            mTransform.localPosition += vScrollVector * Time.deltaTime;
            float lLerpFactor = mScrollTimer / vScrollDelay;
            // Example: with the defaults the sprite rises 10 units in 1 second and is at half
            // alpha after 0.5 seconds.
            vSprite.alpha = 1.0f - lLerpFactor;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    
//--- Methods ---
    public void Show(Vector2 pShowPosition)
    {
        mTransform.localPosition = pShowPosition;
        gameObject.SetActive(true);
    }
}
