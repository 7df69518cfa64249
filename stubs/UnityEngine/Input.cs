// Plain stand-in of Unity's Input: touches, keys and mouse that the host or a test sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public sealed class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>(), pressedOnce = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		static KeyCode KeyFromName(string name) {
			string n = name.Replace(" ", "");
			if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
			if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			if (n == "enter") n = "return";
			KeyCode k;
			if (Enum.TryParse(n, true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// touches stay as set until the next call; no arguments lifts every finger
		public static void SetTouches(params Touch[] touches) { current = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		// the key is down for the next frame only (GetKeyDown and GetKey), and up the frame after
		public static void PressKey(KeyCode key) {
			pendingDown.Add(key);
			pressedOnce.Add(key);
		}

		// holds or releases a key (a mouse button is KeyCode.Mouse0 + n) from the next frame on
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed) pendingDown.Add(key);
			else pendingUp.Add(key);
		}

		internal static void NewFrame() {
			down.Clear();
			up.Clear();
			foreach (KeyCode k in pendingUp) {
				if (held.Remove(k)) up.Add(k);
			}
			pendingUp.Clear();
			foreach (KeyCode k in pendingDown) {
				if (held.Add(k)) down.Add(k);
			}
			pendingDown.Clear();
			foreach (KeyCode k in pressedOnce) pendingUp.Add(k);
			pressedOnce.Clear();
		}

		internal static void Reset() {
			held.Clear();
			down.Clear();
			up.Clear();
			pendingDown.Clear();
			pendingUp.Clear();
			pressedOnce.Clear();
			current = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
