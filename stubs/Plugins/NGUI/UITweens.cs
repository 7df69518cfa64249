// Plain stand-in of NGUI 2.x motion: IgnoreTimeScale, UITweener and its tweens, SpringPosition, SpringPanel, ActiveAnimation.
using System;
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// NGUI's Direction also has Reverse (-1) and Toggle (0); only Forward is defined here.
	/// </summary>
	public enum Direction
	{
		Forward = 1
	}
}

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastTime;

	protected virtual void OnEnable() {
		mLastTime = Time.realtimeSinceStartup;
	}

	// seconds of real time since the last call (or since enabled), whatever Time.timeScale is
	protected float UpdateRealTimeDelta() {
		float now = Time.realtimeSinceStartup;
		// NGUI rounds each step to whole milliseconds and caps it at one second; here the full gap
		// since OnEnable or the last call is returned, so a long stall lands as one large step.
		float d = Math.Max(0f, now - mLastTime);
		mLastTime = now;
		return d;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	/// <summary>
	/// NGUI's Method also has EaseIn, and its Style runs Once, Loop, PingPong, so a stored 1 means
	/// Loop there but PingPong here.
	/// </summary>
	public enum Method
	{
		Linear,
		EaseOut,
		EaseInOut
	}

	public enum Style
	{
		Once,
		PingPong
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	int mDir = 1;
	bool mStarted;
	float mStartTime;
	UIWidget[] mWidgets;

	protected virtual void Update() {
		float delta = UpdateRealTimeDelta();
		float time = Time.realtimeSinceStartup;
		if (!mStarted) {
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		mFactor += (duration > 0f ? 1f / duration : 1000f) * mDir * delta;
		if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f)) {
			mFactor = mFactor > 1f ? Math.Max(0f, 2f - mFactor) : Math.Min(1f, -mFactor);
			mDir = -mDir;
		}
		if (mFactor > 1f || mFactor < 0f) {
			mFactor = Math.Clamp(mFactor, 0f, 1f);
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			Sample(mFactor, false);
		}
	}

	// runs the tween toward its end (forward) or back toward its start, from where it is now
	public void Play(bool forward) {
		mDir = forward ? 1 : -1;
		if (!enabled) mStarted = false;
		enabled = true;
	}

	// back to the start of the current direction, applied at once; the delay counts again
	public void Reset() {
		mStarted = false;
		mFactor = mDir < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	void Sample(float factor, bool isFinished) {
		float f = factor;
		const float pi = (float)Math.PI;
		switch (method) {
			case Method.EaseOut: f = (float)Math.Sin(f * pi * 0.5f); break;
			case Method.EaseInOut: f = f - (float)Math.Sin(f * 2f * pi) / (2f * pi); break;
		}
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// the tween on go (added when missing), restarted forward from 0 over duration with no callback
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T c = go.GetComponent<T>();
		if (c == null) c = go.AddComponent<T>();
		c.mStarted = false;
		c.mFactor = 0f;
		c.mDir = 1;
		c.duration = duration;
		c.style = Style.Once;
		c.eventReceiver = null;
		c.callWhenFinished = null;
		c.enabled = true;
		return c;
	}

	// Begin with no duration: lands on the target at once
	protected void FinishIfInstant() {
		if (duration > 0f) return;
		mFactor = 1f;
		Sample(1f, true);
		enabled = false;
	}

	internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return a + (b - a) * t;
	}

	// the widget on the object, else those of its children
	protected UIWidget[] widgets {
		get {
			if (mWidgets == null) {
				UIWidget w = GetComponent<UIWidget>();
				mWidgets = w != null ? new UIWidget[] { w } : GetComponentsInChildren<UIWidget>();
			}
			return mWidgets;
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished) {
		float a = from + (to - from) * factor;
		foreach (UIWidget w in widgets) w.alpha = a;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha c = Begin<TweenAlpha>(go, duration);
		c.from = c.widgets.Length > 0 ? c.widgets[0].alpha : 0f;
		c.to = alpha;
		c.FinishIfInstant();
		return c;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished) {
		Color c = Color.Lerp(from, to, factor);
		foreach (UIWidget w in widgets) w.color = c;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localPosition = Lerp(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition c = Begin<TweenPosition>(go, duration);
		c.from = go.transform.localPosition;
		c.to = pos;
		c.FinishIfInstant();
		return c;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) {
		TweenRotation c = Begin<TweenRotation>(go, duration);
		c.from = go.transform.localRotation.eulerAngles;
		c.to = rot.eulerAngles;
		c.FinishIfInstant();
		return c;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localScale = Lerp(from, to, factor);
	}
}

// eases localPosition toward target on real time; snaps and switches off when there
public class SpringPosition : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update() {
		float dt = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 pos = Lerp(t.localPosition, target, strength, dt);
		// NGUI stops a spring within a thousandth of the distance it started from; here the stop
		// is a fixed 0.001 units, whatever the distance.
		bool arrived = (target - pos).magnitude <= 0.001f;
		if (arrived) {
			pos = target;
			enabled = false;
		}
		t.localPosition = pos;
		if (arrived && eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static Vector3 Lerp(Vector3 pos, Vector3 target, float strength, float dt) {
		return UITweener.Lerp(pos, target, 1f - (float)Math.Exp(-strength * dt));
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) {
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// the same spring for a clipped panel: the clip range moves back by what the panel moves, so the view scrolls
public class SpringPanel : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update() {
		float dt = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 pos = SpringPosition.Lerp(before, target, strength, dt);
		if ((target - pos).magnitude <= 0.001f) {
			pos = target;
			enabled = false;
		}
		t.localPosition = pos;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			Vector4 cr = panel.clipRange;
			panel.clipRange = new Vector4(cr.x - (pos.x - before.x), cr.y - (pos.y - before.y), cr.z, cr.w);
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

public class ActiveAnimation : IgnoreTimeScale
{
	// plays the clip of the Animation; the direction is not simulated
	public static ActiveAnimation Play(Animation anim, AnimationOrTween.Direction playDirection) {
		if (anim == null) return null;
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		anim.Play();
		return aa;
	}
}
