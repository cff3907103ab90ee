/*
 * Keeps several Unity cameras acting as one: a main camera answers reads while a list of component
 * cameras receives writes. Awake resolves the main camera and attaches the component cameras to
 * this object's transform. Callers can re-run the transform sync later, or copy the main camera's
 * projection onto the component cameras. Null slots in the component array are skipped throughout.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class MultiCamera : MonoBehaviour
{
  public Transform aTransform { get; private set; }

  public Camera vMainCamera;
  public Camera[] vComponentCameras;

  /// <summary>
  /// Getters here and below read vMainCamera, while setters write only the non-null
  /// vComponentCameras, so the main camera changes only if it is also listed there.
  /// </summary>
  public float nearClipPlane {
    get {
      return vMainCamera.nearClipPlane;
    }
    set {
      for (int i = 0; i < vComponentCameras.Length; i++) {
        if (vComponentCameras[i] != null) {
          vComponentCameras[i].nearClipPlane = value;
        }
      }
    }
  }
  public float farClipPlane {
    get {
      return vMainCamera.farClipPlane;
    }
    set {
      for (int i = 0; i < vComponentCameras.Length; i++) {
        if (vComponentCameras[i] != null) {
          vComponentCameras[i].farClipPlane = value;
        }
      }
    }
  }
  public bool orthographic {
    get {
      return vMainCamera.orthographic;
    }
    set {
      for (int i = 0; i < vComponentCameras.Length; i++) {
        if (vComponentCameras[i] != null) {
          vComponentCameras[i].orthographic = value;
        }
      }
    }
  }
  public float orthographicSize {
    get {
      return vMainCamera.orthographicSize;
    }
    set {
      for (int i = 0; i < vComponentCameras.Length; i++) {
        if (vComponentCameras[i] != null) {
          vComponentCameras[i].orthographicSize = value;
        }
      }
    }
  }
  public float fieldOfView {
    get {
      return vMainCamera.fieldOfView;
    }
    set {
      for (int i = 0; i < vComponentCameras.Length; i++) {
        if (vComponentCameras[i] != null) {
          vComponentCameras[i].fieldOfView = value;
        }
      }
    }
  }
  /// <summary>
  /// The tag reads and writes only the main camera's GameObject.
  /// </summary>
  public String tag {
    get {
      return vMainCamera.gameObject.tag;
    }
    set {
      vMainCamera.gameObject.tag = value;
    }
  }

  void Awake()
  {
    aTransform = this.transform;
    if (vMainCamera == null) {
      Debug.LogError("vMainCamera is empty - " + this);
    }
    // Falls back to the first non-null component camera, for example A from [null, A, B].
    for(int i=0;i<vComponentCameras.Length; i++) {
      if (vMainCamera == null && vComponentCameras[i] != null)
      {
        vMainCamera = vComponentCameras[i];
      }
    }
    // Must run after aTransform is assigned, since the sync reads it.
    SyncSubCameraTransforms();
  }

  public void CopyFrom(Camera other)
  {
  }

  public DepthOfField GetDepthOfFieldComponent()
  {
    DepthOfField depthOfField = vMainCamera.GetComponent<DepthOfField>();
    return depthOfField;
  }

  public void SyncSubCameraTransforms()
  {
    for (int i = 0; i < vComponentCameras.Length; i++) {
      var vComponentCamera = vComponentCameras[i];
      if (vComponentCamera == null) continue;
      var vTransform = vComponentCamera.transform;
      // Parenting makes later moves of this object carry each component camera along.
      vTransform.parent = aTransform;
      vTransform.position = aTransform.position;
      vTransform.rotation = aTransform.rotation;
      vTransform.localScale = aTransform.localScale;
    }
  }

  public void SyncSubCameraProjections()
  {
    for (int i = 0; i < vComponentCameras.Length; i++) {
      var vComponentCamera = vComponentCameras[i];
      if (vComponentCamera == null) continue;
      vComponentCamera.orthographic = vMainCamera.orthographic;
      // Only the setting for the active projection is copied, and the other one is left as it was.
      if (vComponentCamera.orthographic) {
        vComponentCamera.orthographicSize = vMainCamera.orthographicSize;
      } else {
        vComponentCamera.fieldOfView = vMainCamera.fieldOfView;
      }
    }
  }

}
