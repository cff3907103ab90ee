/*
 * Game-wide time service, held as one persistent instance. It keeps a synced clock that advances
 * by wall-clock time each frame, and it sets Time.timeScale from pause, gameplay acceleration and
 * a key-held debug multiplier. Each setter or toggle calls UpdateTimeScale, so Time.timeScale
 * always reflects the latest flags. Static helpers parse server time strings.
 */
using UnityEngine;
using System;

public class TimeUtil : UnityEngine.MonoBehaviour
{
	private static TimeUtil sInstance = null;
	
	public static TimeUtil get
	{
		get
		{
			// Outside play mode no instance is created here, so the getter can return null; check
			// valid where that matters.
			if (sInstance == null && Application.isPlaying)
			{
				GameObject lGameObject = new GameObject();
				TimeUtil lSingleton = lGameObject.AddComponent<TimeUtil>();
				lSingleton.OnCreate();
			}
			
			return sInstance;
		}
	}
	
	public static bool valid 
	{
		get { return sInstance != null; }
	}
	
	public System.DateTime aSyncTime 
	{
		get
		{
			return mSyncTime;
		}
		
		set
		{
			mSyncTime = value;
			
			// Records when the sync happened, so Update can add the wall-clock time that has
			// passed since then.
			mPreSyncTime = System.DateTime.Now;
		}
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
		get
		{
			return mNormalTimeScale; 
		}
		
		set
		{
			mNormalTimeScale = value;
			
			UpdateTimeScale();
		}
	}
	
	public float aAccelTimeScale 
	{
		get
		{
			// Includes the debug multiplier, so reading this back can differ from the value last
			// set.
			return mAccelTimeScale * (mIsDebugTimeAcceled ? mDebugAccelTimeScale : 1);
		}
			
		set
		{
			mAccelTimeScale = value;
			
			UpdateTimeScale();
		}
	}

	public KeyCode vSlowTimeKeyCode = KeyCode.LeftShift;
	public KeyCode vFastTimeKeyCode = KeyCode.Space;

	public float vSlowTimeScale = 0.1f;	
	public float vFastTimeScale = 5.0f;
	
	private float mAccelTimeScale = 1.0f;
	private float mDebugAccelTimeScale = 1.0f;
	private float mNormalTimeScale = 1.0f;
	
    void Awake()
	{		
		if (sInstance == null)
		{
			OnCreate();
		}		
		else if (sInstance != this)
		{
			// Any second copy is destroyed so that only one instance drives Time.timeScale.
			DestroyObject(gameObject);
			
			return;
		}
	}
	
	void OnCreate()
	{
		sInstance = this;
		
		if (Application.isPlaying)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

    void Update()
    {
		TimeSpan lTimeSpan = DateTime.Now - mPreSyncTime;
	
		// Because the setter resets mPreSyncTime to Now, each frame adds only the time since the
		// previous frame, so the synced clock tracks real time.
		aSyncTime += lTimeSpan;
		
		// Releasing either debug key clears the debug multiplier entirely, even while the other
		// key is still held.
		if (Input.GetKeyDown(vSlowTimeKeyCode))
		{
			DebugAccelTime(vSlowTimeScale);
		}
		else if (Input.GetKeyUp(vSlowTimeKeyCode))
		{
			DebugAccelTime(false);
		}
		
		if (Input.GetKeyDown(vFastTimeKeyCode))
		{
			DebugAccelTime(vFastTimeScale);
		}
		else if (Input.GetKeyUp(vFastTimeKeyCode))
		{
			DebugAccelTime(false);
		}
	}
	
	public void PauseTime(bool pIsTimePaused)
	{
		mIsTimePaused = pIsTimePaused;
		
		UpdateTimeScale();
	}
	
	public void AccelTime(float pAccelTimeScale)
	{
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
	
	/// <summary>
	/// Pause wins over everything else and gives 0. Otherwise the base is mAccelTimeScale when
	/// acceleration is on and mNormalTimeScale when it is off, times the debug multiplier; e.g.
	/// accel 2 with the slow key held (0.1) gives 0.2.
	/// </summary>
	public void UpdateTimeScale()
	{
		Time.timeScale = 
			!mIsTimePaused ? 
			(!mIsTimeAcceled ? mNormalTimeScale : mAccelTimeScale) * (mIsDebugTimeAcceled ? mDebugAccelTimeScale : 1) 
			: 
			0;
	}
	
	public System.TimeSpan GetRemainTime(System.DateTime pStartTime, System.DateTime pEndTime)
	{
		return pEndTime - pStartTime;
	}
	
	public System.TimeSpan GetRemainTime(System.DateTime pEndTime)
	{
		// Measured against the synced clock rather than the device clock; the result is negative
		// once pEndTime has passed.
		return pEndTime - aSyncTime;
	}

	/// <summary>
	/// Expects fixed-width digits of at least 14 characters: year at 0–3, then two digits each for
	/// month, day, hour, minute and second.
	/// </summary>
	public static System.DateTime ConvertStrToDateTime(string strTime)
	{		
		int year = Convert.ToInt32(strTime.Substring(0, 4));
		int month = Convert.ToInt32(strTime.Substring(4, 2));
		int day = Convert.ToInt32(strTime.Substring(6, 2));
		int hour = Convert.ToInt32(strTime.Substring(8, 2));
		int minute = Convert.ToInt32(strTime.Substring(10, 2));
		int second = Convert.ToInt32(strTime.Substring(12, 2));
		
		return new DateTime(year, month, day, hour, minute, second);
	}
	 
	public static System.DateTime ConvertStrToDateTimeInClient(string strTime) //클라이언트에서 사용하는 서버시간 컨버터 (년/월/일 시:분:초.. 형식)
	{	
		char[] splitCharacter = new char[] { '/', ' ', ':', '-'};
		// Only the first six fields are used, and any later fields are ignored.
		string[] strTimeArr = strTime.Split(splitCharacter);
		
		int year = Convert.ToInt32(strTimeArr[0]);
		int month = Convert.ToInt32(strTimeArr[1]);
		int day = Convert.ToInt32(strTimeArr[2]);
		int hour = Convert.ToInt32(strTimeArr[3]);
		int minute = Convert.ToInt32(strTimeArr[4]);
		int second = Convert.ToInt32(strTimeArr[5]);
		
		return new DateTime(year, month, day, hour, minute, second);
	}
	
	public bool IsAvailableTime(DateTime pStartTime, DateTime pEndTime)
	{
		// Both bounds are inclusive.
		if (pStartTime <= aSyncTime && pEndTime >= aSyncTime)
		{
			return true;
		}
		
		return false;
	}

    private System.DateTime mSyncTime;
	
	private System.DateTime mPreSyncTime;
	
	private bool mIsTimePaused;
	private bool mIsTimeAcceled;
	private bool mIsDebugTimeAcceled;
}
