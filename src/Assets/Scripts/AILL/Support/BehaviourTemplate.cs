/*
 * Empty MonoBehaviour whose Start does nothing; it holds no state.
 */
using UnityEngine;

public class _BehaviourTemplate : MonoBehaviour {
    void Start() {
    }
}
