/*
 * On Start, passes this object's Renderer and every descendant's Renderer, depth first, to a
 * MaterialTransitionManager, either the assigned one or else MaterialTransitionManager.main. It
 * does nothing when neither exists.
 */
using UnityEngine;

public class MaterialTransition : MonoBehaviour {
    public MaterialTransitionManager vManager;

    void Start() {
        if (vManager == null)
            vManager = MaterialTransitionManager.main;

        if (vManager != null)
            _ApplyTransition(transform);
    }

    void _ApplyTransition(Transform pTransform) {
        Renderer lRenderer = pTransform.gameObject.GetComponent<Renderer>();
        if (lRenderer != null)
            vManager.TryApplyTransition(lRenderer);

        foreach (Transform lChildTransform in pTransform)
            _ApplyTransition(lChildTransform);
    }
}
