// Plain stand-in of Unity's player loop: levels, the deterministic frame, destruction and the scene's object lists.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<int, string[]> levels = new Dictionary<int, string[]>();
		static bool needCompact, quitSent;

		// unscaled length of one frame
		public static float frameTime = 1f / 30f;
		public static readonly List<string> log = new List<string>();
		// Debug output also goes to the console while true
		public static bool echo = true;

		public static bool quitRequested { get { return Application.quitRequested; } }
		public static RuntimePlatform platform { get { return Application.platform; } set { Application.platform = value; } }

		public static void RegisterLevel(int index, params string[] viewPaths) { levels[index] = viewPaths; }

		public static void Start(int level = 0) { LoadLevelNow(level); }

		public static void Run(float seconds) {
			double elapsed = 0;
			while (elapsed < seconds - 1e-6 && !quitRequested) {
				Frame();
				elapsed += frameTime;
			}
		}

		public static void RunFrames(int n) {
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame() {
			// what the host did between frames (an input event) counts as the last frame's, so its destroys are done first
			DestroyQueued();
			Input.NewFrame();
			Time.frameCount++;
			// Each frame here lasts exactly frameTime of real time, and game time advances by
			// frameTime scaled by timeScale, while Unity measures the real time that passes
			// between frames.
			Time.realNow += frameTime;
			Time.delta = frameTime * Time.timeScale;
			Time.now += Time.delta;
			RunStarts();
			double fdt = Time.fixedDeltaTime;
			// Nothing here caps how many fixed steps one frame runs, so a long frameTime runs
			// every fixed step it covers; Unity stops catching up once a frame reaches
			// Time.maximumDeltaTime.
			while (fdt > 0 && Time.fixedNow + fdt <= Time.now + 1e-7) {
				Time.fixedNow += fdt;
				Time.inFixedStep = true;
				try {
					foreach (MonoBehaviour b in behaviours.ToArray())
						if (b.isLive && b.started && b.fixedUpdateCall != null) MonoBehaviour.SafeCall(b.fixedUpdateCall);
					Physics.Step((float)fdt);
				} finally {
					Time.inFixedStep = false;
				}
			}
			RunStarts();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isLive && b.started && b.updateCall != null) MonoBehaviour.SafeCall(b.updateCall);
			foreach (Coroutine co in coroutines.ToArray())
				if (co.Ready) co.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isLive && b.started && b.lateUpdateCall != null) MonoBehaviour.SafeCall(b.lateUpdateCall);
			DestroyQueued();
			if (Application.pendingLevel >= 0) {
				int level = Application.pendingLevel;
				Application.pendingLevel = -1;
				LoadLevelNow(level);
			}
			if (quitRequested && !quitSent) {
				quitSent = true;
				SendToAll("OnApplicationQuit", null, false);
			}
		}

		static void DestroyQueued() {
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			Compact();
		}

		public static void SetPause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

		static void SendToAll(string message, object value, bool hasValue) {
			object result;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isLive) Messages.Send(b, message, value, hasValue, out result);
		}

		static void RunStarts() {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isLive && !b.started) b.CallStart();
		}

		// for tests: forgets everything (no messages) and puts every setting back to its default
		public static void Reset(string persistentDataPath) {
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed) DestroyTree(g, false);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			levels.Clear();
			needCompact = false;
			quitSent = false;
			frameTime = 1f / 30f;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Random.seed = 0;
			Application.Reset(persistentDataPath);
			log.Clear();
			Resources.ClearCache();
			Physics.Reset();
		}

		static void LoadLevelNow(int index) {
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.isTemplate && (object)g.transform.parentT == null && !g.dontDestroyOnLoad) DestroyNow(g);
			Compact();
			Application.loadedLevel = index;
			string[] views;
			if (!levels.TryGetValue(index, out views)) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered.");
				return;
			}
			var clones = new List<GameObject>();
			foreach (string path in views) {
				GameObject prefab = Resources.Load(path) as GameObject;
				if (prefab == null) {
					Debug.LogError("Level " + index + ": no view at " + path);
					continue;
				}
				clones.Add(Cloner.CloneTree(prefab, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
			}
			foreach (GameObject c in clones) SetTemplate(c, false);
		}

		// sends Awake/OnEnable/OnDisable to the components of the tree whose state changed
		internal static void RefreshTree(GameObject go) {
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && ReferenceEquals(c.go, go)) c.Refresh();
			Transform tr = go.transform;
			foreach (Transform t in tr.children.ToArray())
				if (!t.destroyed && ReferenceEquals(t.parentT, tr)) RefreshTree(t.go);
		}

		// moves a tree out of the scene (a template) or into it (registered, then awoken)
		internal static void SetTemplate(GameObject root, bool template) {
			Mark(root.transform, template);
			if (template) {
				objects.RemoveAll(g => g.isTemplate);
				behaviours.RemoveAll(b => b.go.isTemplate);
			}
			RefreshTree(root);
		}

		static void Mark(Transform t, bool template) {
			GameObject g = t.go;
			if (g.destroyed) return;
			g.isTemplate = template;
			if (!template) {
				objects.Add(g);
				foreach (Component c in g.components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.destroyed) behaviours.Add(mb);
				}
			}
			foreach (Transform c in t.children) Mark(c, template);
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			needCompact = true;
			GameObject g = obj as GameObject;
			if ((object)g != null) {
				Transform p = g.transform.parentT;
				DestroyTree(g, true);
				if ((object)p != null) p.children.Remove(g.transform);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) {
				if (c is Transform) {
					Debug.LogError("Destroying the transform component is not allowed.", obj);
					return;
				}
				c.OnDestroying();
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null) {
				so.Send("OnDisable");
				so.Send("OnDestroy");
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject g, bool messages) {
			if (messages)
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed) c.OnDestroying();
			foreach (Transform t in g.transform.children.ToArray())
				if (!t.destroyed) DestroyTree(t.go, messages);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
		}

		static void Compact() {
			if (!needCompact) return;
			needCompact = false;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}
	}
}
