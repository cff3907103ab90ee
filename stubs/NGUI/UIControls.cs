// Stand-in for NGUI's controls and events (the NGUI plug-in is not available here): UIButton and its colour and
// effect parts, UIProgressBar/UISlider, UICamera, EventDelegate and the tweens. A tap reaches UIButton.OnClick as a
// message, which runs the button's onClick delegates while the button is enabled and the UI cameras take input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	void _Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		MethodInfo lMethod = Engine.FindMethod(mTarget.GetType(), mMethodName, 0);
		if (lMethod == null) { Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName); return; }
		try { lMethod.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i) list[i]?._Execute();
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	// The state colours are not drawn here; a disabled look does not stop clicks, as in NGUI.
	public void SetState(State state, bool instant) { }
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled && UICamera.aAcceptsInput) EventDelegate.Execute(onClick);
	}
}

public class UIButtonScale : MonoBehaviour { }
public class UIButtonOffset : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { Set(value, true); } }
	public void Set(float val, bool notify) { mValue = Mathf.Clamp01(val); }
}

public class UISlider : UIProgressBar { }

public class UICamera : MonoBehaviour
{
	public static readonly List<UICamera> list = new List<UICamera>();

	public bool useMouse = true;
	public bool useTouch = true;

	// Taps are taken while there is no UI camera, or one of them listens to mouse or touch.
	internal static bool aAcceptsInput { get { return list.Count == 0 || list.Exists(c => c.useMouse || c.useTouch); } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

// A tween runs while it is enabled, reaches its end after duration seconds (unscaled, as NGUI's default) and
// then disables itself.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;

	void Update()
	{
		mFactor = duration > 0f ? Mathf.Min(mFactor + RealTime.deltaTime / duration, 1f) : 1f;
		OnUpdate(mFactor);
		if (mFactor >= 1f) enabled = false;
	}
	protected abstract void OnUpdate(float pFactor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float pFactor)
	{
		UIRect lRect = GetComponent<UIRect>();
		if (lRect != null) lRect.alpha = Mathf.Lerp(from, to, pFactor);
	}
}
