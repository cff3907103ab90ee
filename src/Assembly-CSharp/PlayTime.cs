/*
 * Owns Time.timeScale as a persistent singleton. Pause, gameplay acceleration and a debug
 * multiplier are kept as separate flags and scales, and every setter ends in UpdateTimeScale,
 * which recombines all of them so one change does not wipe out another. Update turns held keys
 * into the debug multiplier: the accel key speeds time up and either slow key slows it down. The
 * instance is either created on first access from a prefab path read from Config or adopted in
 * Awake, and any later copy destroys its own game object.
 */
using UnityEngine;

public class PlayTime : MonoBehaviour
{
	public static readonly string cPrefabPathCongfigName = "PlayTimePath";
	
    static PlayTime sInstance;
			
    bool mIsTimePaused;
    bool mIsTimeAcceled;
    bool mIsDebugTimeAcceled;

    public float vDebugAccelTimeScale = 10.0f;
    public float vDebugSlowTimeScale = 0.1f;
    
    public KeyCode vAccelKeyCode = KeyCode.Space;
    public KeyCode vSlowKeyCode = KeyCode.S;
    public KeyCode vSlowAltKeyCode = KeyCode.LeftShift;

    float mAccelTimeScale = 1.0f;
    float mDebugAccelTimeScale = 1.0f;
    float mNormalTimeScale = 1.0f;

    bool mIsAccelKeyPressed;
    bool mIsSlowKeyPressed;
    bool mIsSlowAltKeyPressed;

    /// <summary>
    /// Creates the instance lazily on first access.
    /// </summary>
    public static PlayTime get
    { 
        get 
        {
            if (sInstance == null)
            {
                CreateSingletonObject();
            }
            return PlayTime.sInstance; 
        }
    }
    public static bool valid
    {
        get { return PlayTime.sInstance != null; }
    }

    public bool aIsTimePaused
    {
        get { return mIsTimePaused; }        
    }    
    public bool aIsTimeAcceled
    {
        get { return mIsTimeAcceled; }        
    }

    public float aNormalTimeScale
    {
        get { return mNormalTimeScale; }
        // Takes effect at once; the stored value is used whenever acceleration is off.
        set
        {
            mNormalTimeScale = value;
            UpdateTimeScale();
        }
    }
    public float aAccelTimeScale
    {
        // Includes the debug multiplier while it is active. For example, a stored 2 with a debug
        // scale of 10 reads as 20.
        get { return mAccelTimeScale * (mIsDebugTimeAcceled ? mDebugAccelTimeScale : 1); }
        set
        {
            mAccelTimeScale = value;
            UpdateTimeScale();
        }
    }

    public bool aIsAccelKeyPressed { get { return mIsAccelKeyPressed; } }
    public bool aIsSlowKeyPressed { get { return mIsSlowKeyPressed; } }
    public bool aIsSlowAltKeyPressed { get { return mIsSlowAltKeyPressed; } }

// Functions ________________________________________________________________________________
    
    void Awake()
    {        
        if (PlayTime.sInstance == null)
        {
            OnCreate();            
        }
        else if (PlayTime.sInstance != this)
        {
            DestroyObject(gameObject);            
            return;
        }
    }

    void OnCreate()
    {
        sInstance = this;
        
        // DontDestroyOnLoad is applied only in play mode.
        if (Application.isPlaying)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    
    void Update()
    {
        // Slow-alt forces the slow scale while held, even if accel is already down.
        if (Input.GetKeyDown(vSlowAltKeyCode))
        {
            mIsSlowAltKeyPressed = true;
            get.DebugAccelTime(vDebugSlowTimeScale);            
        }
        else if (Input.GetKeyUp(vSlowAltKeyCode))
        {
            mIsSlowAltKeyPressed = false;
            // Falls back to the accel multiplier if that key is still held; otherwise the debug
            // multiplier is cleared.
            if (mIsAccelKeyPressed)
            {
                get.DebugAccelTime(vDebugAccelTimeScale);                
            }
            else
            {
                get.DebugAccelTime(false);
            }            
        }
        
        if (Input.GetKeyDown(vAccelKeyCode))
        {
            mIsAccelKeyPressed = true;   
            // Pressing accel while slow-alt is held still slows time.
            if (mIsSlowAltKeyPressed)
            {
                get.DebugAccelTime(vDebugSlowTimeScale);                
            }
            else
            {
                get.DebugAccelTime(vDebugAccelTimeScale);                
            }
        }
        else if (Input.GetKeyUp(vAccelKeyCode))
        {
            // Releasing accel clears the debug multiplier outright, whatever other key is still
            // held.
            mIsAccelKeyPressed = false;            
            get.DebugAccelTime(false);
        }

        if (Input.GetKeyDown(vSlowKeyCode))
        {
            mIsSlowKeyPressed = true;            
            get.DebugAccelTime(vDebugSlowTimeScale);            
        }
        else if (Input.GetKeyUp(vSlowKeyCode))
        {
            mIsSlowKeyPressed = false;            
            get.DebugAccelTime(false);
        }
        
    }

	public static void CreateSingletonObject()
	{
        // Returns early so that a second call keeps the existing instance.
        if( PlayTime.sInstance != null)
        {
            return;
        }

        PlayTime.sInstance = ObjectUtil.CreateSingletonComponentObject<PlayTime>(Config.get.GetStringValue(PlayTime.cPrefabPathCongfigName), false);

        // Awake does not run outside play mode, so OnCreate is called here directly.
        if (!Application.isPlaying)
        {
            sInstance.OnCreate();
        }
	}
	
    public void PauseTime( bool pIsTimePaused)
    {
        mIsTimePaused = pIsTimePaused;

        UpdateTimeScale();
    }

    public void AccelTime( float pAccelTimeScale)
    {
        // This overload turns acceleration on and stores the scale; the bool overload only toggles
        // the flag and keeps the last stored scale.
        mIsTimeAcceled = true;
        mAccelTimeScale = pAccelTimeScale;
        
        UpdateTimeScale();
    }
    public void AccelTime(bool pIsTimeAcceled)
    {
        mIsTimeAcceled = pIsTimeAcceled;
        
        UpdateTimeScale();
    }

    public void DebugAccelTime(float pDebugAccelTimeScale)
    {
        mIsDebugTimeAcceled = true;
        mDebugAccelTimeScale = pDebugAccelTimeScale;
        
        UpdateTimeScale();
    }

    public void DebugAccelTime(bool pIsDebugTimeAcceled)
    {
        mIsDebugTimeAcceled = pIsDebugTimeAcceled;
        
        UpdateTimeScale();
    }

    public void UpdateTimeScale()
    {
        // Pause overrides everything. Otherwise the base is the accel scale if acceleration is on
        // and the normal scale if not, multiplied by the debug scale when it is active. For
        // example, accel 2 with debug 0.1 gives 0.2.
        Time.timeScale = mIsTimePaused ? 0.0f : ((mIsTimeAcceled ? mAccelTimeScale : mNormalTimeScale) * (mIsDebugTimeAcceled ? mDebugAccelTimeScale : 1));
    }    
}
