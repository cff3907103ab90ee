/*
 * Keeps one persistent instance of this component. The getter creates the instance on first use;
 * Awake adopts the first instance and destroys the GameObjects of any later duplicates.
 */
using UnityEngine;

//! @ingroup group_object_manage
//! @brief 싱글톤 인스턴스 이며 Monobehavior인 템플릿 클래스
public class _SingletonBehaviourTemplate : MonoBehaviour {
    public static _SingletonBehaviourTemplate get {
        get {
            if (sInstance == null) {
                sInstance = ObjectUtil.CreateSingletonComponentObject<_SingletonBehaviourTemplate>("_SingletonBehaviourTemplate", false);
                // editor
                if (Application.isPlaying == false) {
                    sInstance.OnCreate();
                }
            }
            return sInstance;
        }
    }

    public static bool valid {
        get { return sInstance != null; }
    }

    void Awake() {
        if (sInstance == null) {
            OnCreate();
        } else if (sInstance != this) {
            Object.DestroyObject(gameObject);
            return;
        }
    }

    void OnCreate() {
        sInstance = this;
        if (Application.isPlaying) {
            // The instance survives scene loads only in play mode.
            Object.DontDestroyOnLoad(gameObject);
        }
    }

    private static _SingletonBehaviourTemplate sInstance;
}
