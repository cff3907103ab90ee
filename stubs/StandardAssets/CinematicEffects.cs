// Stand-in for Unity's Cinematic Image Effects (UnityStandardAssets.CinematicEffects, not available here): the
// depth of field effect is only looked up by the game, so it is an empty component.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public class DepthOfField : MonoBehaviour { }
}
