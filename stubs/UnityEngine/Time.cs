// Plain stand-in of Unity's Time, Random and Debug: deterministic game time, a seedable xorshift generator and a logged console.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, realNow, delta;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : (float)delta; } }
		public static float fixedTime { get { return (float)fixedNow; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset() {
			now = fixedNow = realNow = delta = 0;
			inFixedStep = false;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public sealed class Random
	{
		static uint x, y, z, w;

		static Random() { seed = 0; }

		/// <summary>
		/// This stub has only a setter, whereas Unity's seed can also be read back.
		/// </summary>
		public static int seed {
			set {
				x = (uint)value;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next() {
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}

		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max) {
			if (min == max) return min;
			if (max > min) return min + (int)(Next() % (uint)(max - min));
			return min - (int)(Next() % (uint)(min - max));
		}

		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void DebugBreak() { }

		/// <summary>
		/// The context object is dropped, unlike in Unity. Each message becomes one line in
		/// Host.log with its level prefix and goes to the console only when Host.echo is set.
		/// </summary>
		static void Write(string prefix, object message) {
			string line = prefix + (message == null ? "Null" : message.ToString());
			Host.log.Add(line);
			if (Host.echo) Console.WriteLine(line);
		}
	}
}
