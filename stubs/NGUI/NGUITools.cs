// Stand-in for NGUI's helpers (the NGUI plug-in is not available here): NGUITools and RealTime.
using UnityEngine;

public static class NGUITools
{
	static AudioSource sAudioSource;

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject lObject = Object.Instantiate(prefab);
		if (lObject != null && parent != null)
		{
			Transform lTransform = lObject.transform;
			lTransform.SetParent(parent.transform, false);
			lTransform.localPosition = Vector3.zero;
			lTransform.localRotation = Quaternion.identity;
			lTransform.localScale = Vector3.one;
			lObject.layer = parent.layer;
		}
		return lObject;
	}

	// The component on the object itself or the nearest parent, active or not.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform lTransform = go != null ? go.transform : null; lTransform != null; lTransform = lTransform.parent)
		{
			T lComponent = lTransform.gameObject.GetComponent<T>();
			if (lComponent != null) return lComponent;
		}
		return null;
	}

	// Inclusive of max, as NGUI's.
	public static int RandomRange(int min, int max) { return min == max ? min : Random.Range(min, max + 1); }

	// Plays the clip once on a shared UI audio source, which it returns (null without a clip).
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (sAudioSource == null)
		{
			GameObject lObject = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(lObject);
			sAudioSource = lObject.AddComponent<AudioSource>();
		}
		sAudioSource.PlayOneShot(clip);
		return sAudioSource;
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
