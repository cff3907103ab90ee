/*
 * Runs the lifetime of a spawned effect. On each start, and on each re-enable after the first
 * Start, it begins a per-frame update coroutine if an update callback is set. It also begins an
 * end coroutine that waits vAnimationLength seconds, marks the effect ended and calls the end
 * callback; the ended flag stops the update loop. Callbacks are checked only when the effect
 * starts, so one assigned later starts no coroutine until the next enable. SetEvent forwards a
 * value to the event callback.
 */
using UnityEngine;
using System.Collections;

public class FxObject : MonoBehaviour {
    public delegate void OnFxEndDelegate(FxObject pFxObject);
    public delegate void OnFxEventDelegate(FxObject pFxObject, float pEventValue);
    public delegate void OnFxUpdateDelegate(FxObject pFxObject);

    public Animation vAnimation;
    public float vAnimationLength = 5.0f;

    public GameObject vMessageObject;

    public Transform aTransform { get { return mTransform; } }
    public OnFxEventDelegate aOnFxEvent { get { return mOnFxEventDelegate; } set { mOnFxEventDelegate = value; } }
    public OnFxUpdateDelegate aOnFxUpdate { get { return mOnFxUpdateDelegate; } set { mOnFxUpdateDelegate = value; } }
    public OnFxEndDelegate aOnFxEnd { get { return mOnFxEndDelegate; } set { mOnFxEndDelegate = value; } }

    Transform mTransform;
    bool mIsStarted;
    bool mIsEnded;

    OnFxEventDelegate mOnFxEventDelegate;
    OnFxUpdateDelegate mOnFxUpdateDelegate;
    OnFxEndDelegate mOnFxEndDelegate;

    void Awake() {
        // An assigned vAnimation keeps the inspector length; only the fallback to this object's
        // Animation takes its clip length.
        if (vAnimation == null) {                                                           // Particle 과 같이 수동 처리가 필요하면 직접 세팅
            vAnimation = GetComponent<Animation>();
            if (vAnimation != null)
                vAnimationLength = vAnimation.clip.length;
        }

        mTransform = transform;
    }

    void Start() {
        mIsStarted = true;
        _StartFx();
    }

    void OnEnable() {
        // On first activation OnEnable runs before Start, so this flag keeps the first start from
        // running twice.
        if (mIsStarted)                                                                     // Pooling 등을 통해서 OnEnable()/OnDisable()을 통해 재사용하는 경우를 대비한다
            _StartFx();
    }

    public void SetEvent(float pEventValue) {
        if (mOnFxEventDelegate != null)
            mOnFxEventDelegate(this, pEventValue);
    }

    void _StartFx() {
        mIsEnded = false;

        if (mOnFxUpdateDelegate != null)
            StartCoroutine(_UpdateFx());

        // A length of zero or less means no timed end, so the end callback is not raised and the
        // update loop keeps running.
        if (mOnFxEndDelegate != null && vAnimationLength > 0.0f)
            StartCoroutine(_EndFx(vAnimationLength));
    }

    IEnumerator _UpdateFx() {
        while (true) {
            // Set by _EndFx; _StartFx clears it again, so a re-enabled effect updates anew.
            if (mIsEnded)
                yield break;

            if (mOnFxUpdateDelegate != null)
                mOnFxUpdateDelegate(this);

            yield return null;
        }
    }

    IEnumerator _EndFx(float pEndDelay) {
        yield return new WaitForSeconds(pEndDelay);
        mIsEnded = true;

        if (mOnFxEndDelegate != null)
            mOnFxEndDelegate(this);
    }
}
