/*
 * Caches the UISprite on the same game object when it wakes, logging an error naming the object if
 * there is none.
 */
using UnityEngine;

public class SpriteScaleUtil : MonoBehaviour
{
    private UISprite mSprite;
    public float vScale = 1;

    private void Awake()
    {
        mSprite = gameObject.GetComponent<UISprite>();
        if (mSprite == null)
        {
            Debug.LogError("Sprite is empty Error - " + gameObject);
        }
    }
        

    void OnEnable()
    {
        
    }
}
