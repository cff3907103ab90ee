// Stand-in for Unity's audio and animation components (Unity is not available here; nothing is heard or animated):
// a source or a legacy animation "plays" for its clip's length in game time (placeholder clips last 0 s, looping
// audio until stopped); the Animator takes its parameters without acting on them, and of its states only the clip
// events the host declared (Engine.DeclareClipEvents): sent to its object as Unity's AnimationEvent does.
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

	public class Animator : Behaviour, IClonedByEngine
	{
		static readonly List<Animator> sAnimators = new List<Animator>();
		// Per state (or the trigger that leads to it; "" the default state) the events of its clip: time, function, argument.
		Dictionary<string, (float, string, object)[]> mClips;
		(float, string, object)[] mEvents;
		float mTime;
		int mNext;
		bool mWasActive;
		public float speed { get; set; } = 1f;
		public bool isInitialized { get { return isActiveAndEnabled; } }
		public void Play(string stateName) { _Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { _Play(stateName); }
		public void SetTrigger(string name) { _Play(name); }
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetFloat(string name, float value) { }
		public void SetLayerWeight(int layerIndex, float weight) { }

		internal void DeclareClip(string pState, (float, string, object)[] pEvents)
		{
			if (mClips == null) { mClips = new Dictionary<string, (float, string, object)[]>(); sAnimators.Add(this); }
			mClips[pState] = pEvents;
		}
		// The new state replaces the clip that plays (its events left are not sent); an inactive animator plays nothing.
		void _Play(string pState)
		{
			mEvents = null; mTime = 0f; mNext = 0;
			mWasActive = isActiveAndEnabled;
			if (mClips != null && mWasActive) mClips.TryGetValue(pState, out mEvents);
		}
		// Unity's animation update (after Update and the coroutines): an animator that becomes active plays its default
		// state, one that goes inactive stops; the clip advances by the scaled frame time and sends the events now due.
		internal static void UpdateAll()
		{
			sAnimators.RemoveAll(a => a.mDestroyed || Engine.IsAsset(a.gameObject));
			foreach (Animator lAnimator in sAnimators.ToArray()) lAnimator._Update();
		}
		void _Update()
		{
			if (isActiveAndEnabled != mWasActive) _Play("");
			if (mEvents == null) return;
			mTime += Time.deltaTime * speed;
			for ((float, string, object)[] lEvents = mEvents; lEvents == mEvents && mNext < lEvents.Length && lEvents[mNext].Item1 <= mTime && isActiveAndEnabled; )
			{
				(float, string, object) lEvent = lEvents[mNext++];
				gameObject.SendMessage(lEvent.Item2, lEvent.Item3);
			}
		}
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap)
		{
			if (mClips != null) foreach (KeyValuePair<string, (float, string, object)[]> lClip in mClips) ((Animator)pCopy).DeclareClip(lClip.Key, lClip.Value);
		}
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
