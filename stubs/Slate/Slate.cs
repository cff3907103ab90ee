// Stand-in for the Slate cutscene plug-in (not available here): a cutscene plays for its length in game time and
// can be rewound; the director camera manager keeps the event camera offset the game sets. Nothing is shown.
using UnityEngine;

namespace Slate
{
	public class Cutscene : MonoBehaviour
	{
		[SerializeField] float length = 30f;
		bool mPlaying;
		float mTime;

		public void Play() { mPlaying = true; mTime = 0f; }
		public void Rewind() { mPlaying = false; mTime = 0f; }

		void Update()
		{
			if (!mPlaying) return;
			mTime += Time.deltaTime;
			if (mTime >= length) mPlaying = false;
		}
	}

	public class DirectorCameraManager : MonoBehaviour
	{
		public Vector3 aEventCameraOffset { get; set; }
	}
}
