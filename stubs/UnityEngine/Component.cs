// Plain stand-in of Unity's Component, Behaviour, MonoBehaviour (messages and coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return (object)go != null ? go.transform : null; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public ConstantForce constantForce { get { return go.constantForce; } }
		public HingeJoint hingeJoint { get { return go.hingeJoint; } }
		public GUIText guiText { get { return go.guiText; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		// brings the component's state in line with its object's (awake once live in the scene)
		internal virtual void Refresh() {
			if (destroyed || awoken || !go.activeInHierarchy) return;
			awoken = true;
			OnAwake();
		}

		internal virtual void OnAwake() { }
		internal virtual void OnDestroying() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool isLive;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if ((object)go != null && !go.isTemplate) Refresh();
			}
		}

		internal override void Refresh() {
			base.Refresh();
			if (destroyed) return;
			bool should = enabledFlag && !go.destroyed && go.activeInHierarchy;
			if (should == isLive) return;
			isLive = should;
			if (should) OnEnabled();
			else OnDisabled();
		}

		internal virtual void OnEnabled() { }
		internal virtual void OnDisabled() { }

		internal override void OnDestroying() {
			if (isLive) {
				isLive = false;
				OnDisabled();
			}
			base.OnDestroying();
		}
	}

	internal sealed class BehaviourInfo
	{
		static readonly Dictionary<Type, BehaviourInfo> cache = new Dictionary<Type, BehaviourInfo>();
		internal MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy;

		internal static BehaviourInfo Get(Type t) {
			BehaviourInfo info;
			if (cache.TryGetValue(t, out info)) return info;
			info = new BehaviourInfo {
				awake = Messages.Find0(t, "Awake"), onEnable = Messages.Find0(t, "OnEnable"), start = Messages.Find0(t, "Start"),
				update = Messages.Find0(t, "Update"), fixedUpdate = Messages.Find0(t, "FixedUpdate"), lateUpdate = Messages.Find0(t, "LateUpdate"),
				onDisable = Messages.Find0(t, "OnDisable"), onDestroy = Messages.Find0(t, "OnDestroy")
			};
			cache[t] = info;
			return info;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly BehaviourInfo info;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal Action updateCall, fixedUpdateCall, lateUpdateCall;

		public MonoBehaviour() {
			info = BehaviourInfo.Get(GetType());
			updateCall = Bind(info.update);
			fixedUpdateCall = Bind(info.fixedUpdate);
			lateUpdateCall = Bind(info.lateUpdate);
		}

		Action Bind(MethodInfo m) {
			if (m == null) return null;
			if (m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
			return () => Messages.Invoke(m, this, null);
		}

		internal static void SafeCall(Action a) {
			try {
				a();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		object Call(MethodInfo m) { return m == null ? null : Messages.Invoke(m, this, null); }

		internal override void OnAwake() { Call(info.awake); }
		internal override void OnEnabled() { Call(info.onEnable); }
		internal override void OnDisabled() { Call(info.onDisable); }

		internal override void Refresh() {
			base.Refresh();
			if (coroutines.Count > 0 && !destroyed && !go.IsLive) StopAllCoroutines();
		}

		internal override void OnDestroying() {
			base.OnDestroying();
			if (awoken) Call(info.onDestroy);
			StopAllCoroutines();
		}

		internal void CallStart() {
			started = true;
			IEnumerator e = Call(info.start) as IEnumerator;
			if (e != null) StartCoroutine(e);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (!go.IsLive || destroyed) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
				return null;
			}
			var co = new Coroutine { owner = this, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Host.coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) {
			object result = null;
			if (go.IsLive && !destroyed) Messages.Send(this, methodName, null, false, out result);
			IEnumerator e = result as IEnumerator;
			if (e == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			return StartCoroutine(e, methodName);
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) co.Stop();
		}

		public void StopAllCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitUntil;
		internal Coroutine waitFor;

		internal Coroutine() { }

		internal bool Ready {
			get { return !done && Time.frameCount >= waitFrame && Time.now + 1e-9 >= waitUntil && (waitFor == null || waitFor.done); }
		}

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}

		// runs the routine (and the routines it yields) up to its next yield
		internal void Step() {
			waitUntil = 0;
			waitFor = null;
			while (!done) {
				IEnumerator top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!moved) {
					stack.Pop();
					if (stack.Count > 0) continue;
					Stop();
					foreach (Coroutine w in Host.coroutines.ToArray())
						if (w.waitFor == this && !w.done) w.Step();
					return;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					stack.Push((IEnumerator)y);
					continue;
				}
				waitFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) waitUntil = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) waitFor = (Coroutine)y;
				return;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T), true); }

		// sendMessages false: an asset being built (fields set first, then AwakeAndEnable)
		internal static ScriptableObject CreateInstance(Type type, bool sendMessages) {
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) {
				Debug.LogError("Instance of " + type + " couldn't be created because it is not a concrete ScriptableObject.");
				return null;
			}
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			if (sendMessages) so.AwakeAndEnable();
			return so;
		}

		internal void AwakeAndEnable() {
			Send("Awake");
			Send("OnEnable");
		}

		internal void Send(string message) {
			MethodInfo m = Messages.Find0(GetType(), message);
			if (m != null) Messages.Invoke(m, this, null);
		}
	}
}
