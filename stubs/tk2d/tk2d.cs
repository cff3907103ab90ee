// Stand-in for 2D Toolkit (tk2d, not available here): sprites keep their colour, the animator keeps its library
// and plays a clip in game time (Play, Pause, Resume, ClipTimeSeconds); nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;

	public Color color { get { return _color; } set { _color = value; } }

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
	{
		return go.AddComponent<T>();
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	bool mPlaying, mPaused;
	float mClipTime;

	// 0: play at the clip's own rate.
	public static float DefaultFps { get { return 0f; } }
	public static tk2dSpriteAnimator AddComponent(GameObject go, tk2dSpriteAnimation anim, int clipId)
	{
		tk2dSpriteAnimator lAnimator = go.AddComponent<tk2dSpriteAnimator>();
		lAnimator.library = anim;
		return lAnimator;
	}

	public tk2dSpriteAnimation Library { get { return library; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	public bool Playing { get { return mPlaying; } }
	public float ClipTimeSeconds { get { return mClipTime; } }

	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		mPlaying = clip != null;
		mPaused = false;
		mClipTime = clipStartTime;
	}
	public void Pause() { mPaused = true; }
	public void Resume() { mPaused = false; }

	void Update() { if (mPlaying && !mPaused) mClipTime += Time.deltaTime; }
}

public class tk2dTextMesh : MonoBehaviour { }
