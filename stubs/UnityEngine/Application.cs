// Plain stand-in of Unity's Application, Screen and PlayerPrefs (kept as JSON under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public sealed class Application
	{
		static string dataPath;

		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					// Unity picks this folder per platform; here PERSISTENT_DATA_PATH or a folder
					// under the user's home is used and created.
					string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					persistentDataPath = string.IsNullOrEmpty(env)
						? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data") : env;
				}
				return dataPath;
			}
			internal set {
				dataPath = value;
				Directory.CreateDirectory(value);
			}
		}

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		/// <summary>
		/// Always true here; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }
		internal static bool quitRequested;
		internal static int pendingLevel = -1;

		public static void LoadLevel(int index) { pendingLevel = index; }

		public static void Quit() {
			quitRequested = true;
			Debug.Log("Application.Quit()");
		}

		/// <summary>
		/// Only logs, where Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		internal static void Reset(string path) {
			quitRequested = false;
			pendingLevel = -1;
			loadedLevel = 0;
			targetFrameRate = -1;
			platform = RuntimePlatform.Android;
			dataPath = null;
			if (path != null) persistentDataPath = path;
			PlayerPrefs.loadedFrom = null;
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, where Unity reports the real display size.
		/// </summary>
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset() {
			width = 1024;
			height = 768;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values {
			get {
				string file = FilePath;
				if (loadedFrom != file) {
					loadedFrom = file;
					values.Clear();
					if (File.Exists(file)) Read(file);
				}
				return values;
			}
		}

		static void Read(string file) {
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
				foreach (JsonProperty section in doc.RootElement.EnumerateObject())
					foreach (JsonProperty p in section.Value.EnumerateObject()) {
						if (section.Name == "int") values[p.Name] = p.Value.GetInt32();
						else if (section.Name == "float") values[p.Name] = p.Value.GetSingle();
						else values[p.Name] = p.Value.GetString();
					}
			}
		}

		public static void Save() {
			var doc = new SortedDictionary<string, SortedDictionary<string, object>> {
				{ "int", new SortedDictionary<string, object>() }, { "float", new SortedDictionary<string, object>() }, { "string", new SortedDictionary<string, object>() }
			};
			foreach (KeyValuePair<string, object> kv in Values)
				doc[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>
		/// Saves to disk on every set, where Unity writes only on Save or quit.
		/// </summary>
		static void Set(string key, object value) {
			Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue) {
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
	}
}
