// Plain stand-in of Unity's Input: touches and keys that the host or a test sets.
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
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Escape = 27,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57
	}

	public sealed class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];

		public static int touchCount { get { return current.Length; } }

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyDown(string name) { return pressed.Contains(KeyFromName(name)); }

		static KeyCode KeyFromName(string name) {
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			KeyCode k;
			if (Enum.TryParse(name, true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// touches stay as set until the next call; no arguments lifts every finger
		public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }

		// the key is down (GetKeyDown) for the next frame only
		public static void PressKey(KeyCode key) { pending.Add(key); }

		internal static void NewFrame() {
			pressed.Clear();
			pressed.UnionWith(pending);
			pending.Clear();
		}

		internal static void Reset() {
			pressed.Clear();
			pending.Clear();
			current = new Touch[0];
		}
	}
}
