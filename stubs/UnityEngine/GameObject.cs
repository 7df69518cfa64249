// Plain stand-in of Unity's GameObject: components, Unity 4 activation, search by name and messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		internal bool activeSelfFlag = true;
		internal bool isTemplate;
		internal bool dontDestroyOnLoad;
		string _tag = "Untagged";
		/// <summary>
		/// A plain field here with no range check; Unity's layer setter refuses values outside 0 to
		/// 31 and logs an error instead of storing them.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template) {
			this.name = name;
			isTemplate = template;
			_transform = new Transform();
			Attach(_transform);
			if (!template) Host.objects.Add(this);
		}

		// a GameObject outside the scene (a prefab): no messages reach it, searches never see it
		internal static GameObject CreateTemplate(string name) { return new GameObject(name, true); }

		internal bool IsLive { get { return !destroyed && activeInHierarchy; } }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		/// <summary>
		/// This stub stores any string and turns null into "Untagged", while Unity throws when the
		/// tag is not defined in the tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }

		// false for a template (a prefab is not in the scene), as in Unity
		public bool activeInHierarchy {
			get {
				if (isTemplate) return false;
				for (Transform t = _transform; (object)t != null; t = t.parentT)
					if (!t.go.activeSelfFlag) return false;
				return true;
			}
		}
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool active {
			get { return activeInHierarchy; }
			set {
				if (activeSelfFlag == value) return;
				activeSelfFlag = value;
				Host.RefreshTree(this);
			}
		}

		public void SetActiveRecursively(bool state) {
			SetFlagRecursively(_transform, state);
			Host.RefreshTree(this);
		}

		static void SetFlagRecursively(Transform t, bool state) {
			t.go.activeSelfFlag = state;
			foreach (Transform c in t.children) SetFlagRecursively(c, state);
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!isTemplate && (object)mb != null) Host.behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) {
			Type t = TypeFinder.Find(className);
			if (t == null || !typeof(Component).IsAssignableFrom(t)) {
				Debug.LogError("AddComponent: script '" + className + "' not found", this);
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType) {
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform)) {
				Debug.LogError("AddComponent with a type that is not a concrete component: " + componentType, this);
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (!isTemplate) c.Refresh();
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component {
			var list = new List<T>();
			Collect(list, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			var list = new List<T>();
			if (activeInHierarchy) Collect(list, true);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool children) where T : Component {
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)c);
			if (children)
				foreach (Transform t in _transform.children)
					if (!t.destroyed && t.go.activeSelfFlag) t.go.Collect(list, true);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.IndexOf('/') < 0) {
				foreach (GameObject g in Host.objects)
					if (g.name == name && g.IsLive) return g;
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in Host.objects) {
				if (g.destroyed || g.isTemplate || (object)g.transform.parentT != null || g.name != rootName) continue;
				Transform t = slash < 0 ? g.transform : g.transform.Find(path.Substring(slash + 1));
				if ((object)t != null && t.go.IsLive) return t.go;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

		void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options) {
			if (!Deliver(methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
		}

		// calls the method on every MonoBehaviour of this object (disabled ones too), if it is live in the scene
		internal bool Deliver(string methodName, object value, bool hasValue) {
			if (!IsLive) return false;
			bool any = false;
			object result;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed) continue;
				if (!Messages.Send(mb, methodName, value, hasValue, out result)) continue;
				any = true;
				if (result is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)result);
			}
			return any;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
