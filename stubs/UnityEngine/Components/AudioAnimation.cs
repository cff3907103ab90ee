// Stand-in for Unity's audio and animation components (Unity is not available here; nothing is heard or animated):
// a source or a legacy animation "plays" for its clip's length in game time (placeholder clips last 0 s, looping
// audio until stopped); the Animator takes its parameters and states without acting on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour, IClonedByEngine
	{
		float mEndTime;
		bool mPlaying, mPaused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return mPlaying && !mPaused && (loop || Time.realtimeSinceStartup < mEndTime); } }
		public void Play()
		{
			mPlaying = clip != null; mPaused = false;
			mEndTime = Time.realtimeSinceStartup + (clip != null ? clip.length : 0f);
		}
		public void Stop() { mPlaying = false; mPaused = false; }
		public void Pause() { if (mPlaying && !mPaused) { mPaused = true; mEndTime -= Time.realtimeSinceStartup; } }
		public void UnPause() { if (mPaused) { mPaused = false; mEndTime += Time.realtimeSinceStartup; } }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		public bool isInitialized { get { return isActiveAndEnabled; } }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetFloat(string name, float value) { }
		public void SetLayerWeight(int layerIndex, float weight) { }
	}

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class Animation : Behaviour, IClonedByEngine
	{
		float mEndTime = -1f;
		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return enabled && Time.time < mEndTime; } }
		public bool Play() { return _Start(clip); }
		public void CrossFade(string animation, float fadeLength) { _Start(clip != null && clip.name == animation ? clip : null); }
		public void Stop() { mEndTime = -1f; }
		public void Rewind() { if (isPlaying && clip != null) mEndTime = Time.time + clip.length; }
		bool _Start(AnimationClip pClip)
		{
			mEndTime = Time.time + (pClip != null ? pClip.length : 0f);
			return pClip != null;
		}
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}
}
