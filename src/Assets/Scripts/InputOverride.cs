using UnityEngine;

public class InputOverride : MonoBehaviour {
    static bool sIsOverrideBackButton = false;

    public static bool aIsOverrideBackButton { get { return sIsOverrideBackButton; } set { sIsOverrideBackButton = value; } }

    void Awake() {
        Debug.Log("Awake() - " + this);
        DontDestroyOnLoad(gameObject);
    }

    void Update() {
        bool lIsKeyPressed = false;

#if UNITY_EDITOR                                                                            // Unity Editor
        if (Input.GetKey(KeyCode.Backspace))
            lIsKeyPressed = true;
        if (Input.GetKey(KeyCode.Escape))
            lIsKeyPressed = true;
        if (Input.GetKeyDown(KeyCode.Backspace))
            lIsKeyPressed = true;
        if (Input.GetKeyDown(KeyCode.Escape))
            lIsKeyPressed = true;
        if (Input.GetKeyUp(KeyCode.Backspace))
            lIsKeyPressed = true;
        if (Input.GetKeyUp(KeyCode.Escape))
            lIsKeyPressed = true;
#elif UNITY_ANDROID                                                                         // Android
        if (Input.GetKey(KeyCode.Escape))                                                   // Android BackButton Pressed
            lIsKeyPressed = true;
        if (Input.GetKeyDown(KeyCode.Escape))                                               // Android BackButton Down
            lIsKeyPressed = true;
        if (Input.GetKeyUp(KeyCode.Escape))                                                 // Android BackButton Up
            lIsKeyPressed = true;
#else                                                                                       // iPhone
        if (Input.GetMouseButtonDown(1))
            lIsKeyPressed = true;
#endif

        if (lIsKeyPressed)
            return;
    }
}
