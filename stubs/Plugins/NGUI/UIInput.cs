// Plain stand-in of NGUI 2.x input pieces: UICamera, UICheckbox, UISlider, UIButtonMessage, UIEventListener, UIDraggablePanel.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	// the touch being handled; no touch is routed here, so it stays at (0, 0)
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static Camera mainCamera {
		get {
			UICamera ui = (UICamera)UnityEngine.Object.FindObjectOfType(typeof(UICamera));
			if (ui != null) {
				Camera c = ui.GetComponent<Camera>();
				if (c != null) return c;
			}
			return Camera.main;
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	[SerializeField] bool mChecked;
	bool mStarted;

	// after Start a change sends functionName with the new state to the receiver (own object when none)
	public bool isChecked {
		get { return mChecked; }
		set {
			if (mChecked == value) return;
			mChecked = value;
			ShowState();
			if (!mStarted || string.IsNullOrEmpty(functionName)) return;
			GameObject r = eventReceiver != null ? eventReceiver : gameObject;
			r.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start() {
		mStarted = true;
		ShowState();
	}

	void OnClick() {
		if (enabled) isChecked = !isChecked;
	}

	void ShowState() {
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
	}
}

public class UISlider : IgnoreTimeScale
{
	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	[SerializeField] float rawValue = 1f;
	Vector3 mFullScale;
	bool mHaveScale;

	// a change shows on the foreground (fill amount, else its width) and is sent to the receiver
	public float sliderValue {
		get { return rawValue; }
		set {
			float v = Math.Clamp(value, 0f, 1f);
			if (v == rawValue) return;
			rawValue = v;
			UpdateForeground();
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) {
				eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start() {
		UpdateForeground();
	}

	void UpdateForeground() {
		if (foreground == null) return;
		UIFilledSprite fill = foreground.GetComponent<UIFilledSprite>();
		if (fill != null) {
			fill.fillAmount = rawValue;
			return;
		}
		if (!mHaveScale) {
			mFullScale = foreground.localScale;
			mHaveScale = true;
		}
		foreground.localScale = new Vector3(mFullScale.x * rawValue, mFullScale.y, mFullScale.z);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	[NonSerialized] public VoidDelegate onClick;

	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener l = go.GetComponent<UIEventListener>();
		if (l == null) l = go.AddComponent<UIEventListener>();
		return l;
	}
}

// the panel that SpringPanel scrolls; dragging is not simulated
public class UIDraggablePanel : IgnoreTimeScale
{
}
