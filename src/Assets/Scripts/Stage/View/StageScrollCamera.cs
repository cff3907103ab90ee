/*
 * Logs an error in Awake when no camera is assigned, then caches the object's own Transform in
 * aTransform for later use.
 */
using UnityEngine;

public class StageScrollCamera : MonoBehaviour
{
  // === Variables === //
  public Camera vMainCamera;

  public Transform aTransform { get; private set; }


  // === MonoBehaviour Methods === //
  private void Awake()
  {
    if(vMainCamera == null)
    {
      Debug.LogError("vMainCamera is empty - " + this);
    }

    ValidateTransform();
  }


  // === Methods === //
  public void ValidateTransform()
  {
    // Fills the cache only once, so calls made before or after Awake reuse the same Transform.
    if(aTransform == null)
    {
      aTransform = this.transform;
    }
  }
}
