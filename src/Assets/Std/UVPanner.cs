/*
 * Scrolls the main, mask and bump texture offsets of this object's skinned mesh material by
 * panningVector in a loop that waits 0.01 seconds per step, started on Awake and restarted on each
 * enable.
 */
using UnityEngine;
using System.Collections;

public class UvPanner : MonoBehaviour {

	public Vector2 panningVector;	// Panning Speed at each UV Axis

	SkinnedMeshRenderer rend;

	void Awake () {
		rend = GetComponent<SkinnedMeshRenderer>();
		StartCoroutine("UVPanning");
	}

	IEnumerator UVPanning () {
		while ( Application.isPlaying ){
			rend.material.SetTextureOffset("_MainTex", rend.material.GetTextureOffset("_MainTex") + panningVector);
			rend.material.SetTextureOffset("_MaskTex", rend.material.GetTextureOffset("_MaskTex") + panningVector);
			rend.material.SetTextureOffset("_BumpMap", rend.material.GetTextureOffset("_BumpMap") + panningVector);
			yield return new WaitForSeconds(0.01f);
		}
	}
    
	void OnEnable(){
		// Stopping first keeps a single panning loop running, since Awake has already started one
		// before OnEnable.
		StopCoroutine("UVPanning");
		StartCoroutine("UVPanning");
	}

}
