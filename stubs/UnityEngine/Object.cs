// Plain stand-in of Unity's Object: null rules, destruction, search and Instantiate (serialized-field cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		int instanceId = ++nextInstanceId;
		string objectName = "";
		internal bool destroyed;

		public string name {
			get {
				Component c = this as Component;
				if (c != null) return (object)c.go != null ? c.go.name : "";
				return objectName;
			}
			set {
				Component c = this as Component;
				if (c != null) {
					if ((object)c.go != null) c.go.name = value;
				} else {
					objectName = value;
				}
			}
		}

		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) {
			if (!IsNull(obj)) Host.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).go;
			if (IsNull(go)) return;
			// A child here marks its whole root hierarchy to survive loading, where Unity accepts
			// only root objects (or their components) and warns for a child instead.
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject g in Host.objects) {
				if (!g.IsLive) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		// a GameObject (or one of its components) clones its whole tree, copying serialized fields as Unity does
		public static Object Instantiate(Object original) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component comp = original as Component;
			GameObject go = (object)comp != null ? comp.go : original as GameObject;
			if ((object)go != null) {
				GameObject clone = Cloner.CloneTree(go, map);
				clone.name += "(Clone)";
				Host.SetTemplate(clone, false);
				return (object)comp != null ? (Object)map[comp] : clone;
			}
			ScriptableObject so = original as ScriptableObject;
			if ((object)so != null) {
				var copy = ScriptableObject.CreateInstance(so.GetType(), false);
				map[so] = copy;
				Cloner.CopyFields(so, copy, map);
				copy.name = so.name + "(Clone)";
				copy.AwakeAndEnable();
				return copy;
			}
			// a plain asset (Material, Mesh, ...): fields copied, containers duplicated
			Object c = (Object)original.MemberwiseClone();
			c.instanceId = ++nextInstanceId;
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Array || v is IList || v is IDictionary) f.SetValue(c, Cloner.CopyValue(v, null, 0, true));
				}
			c.name = original.name + "(Clone)";
			return c;
		}
	}

	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();
		static readonly HashSet<Type> coreTypes = new HashSet<Type> {
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject)
		};

		// builds a suspended copy (a template) of the tree; the caller brings it into the scene
		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
			var pairs = new List<Component>();
			GameObject root = CloneNode(src, map, pairs);
			Transform st = src.transform, rt = root.transform;
			rt.localPosition = st.position;
			rt.localRotation = st.rotation;
			foreach (Component s in pairs) {
				Component d = (Component)map[s];
				Behaviour sb = s as Behaviour;
				if ((object)sb != null) ((Behaviour)d).enabledFlag = sb.enabledFlag;
				CopyFields(s, d, map);
			}
			return root;
		}

		static GameObject CloneNode(GameObject src, Dictionary<object, object> map, List<Component> pairs) {
			var dst = new GameObject(src.name, true);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelfFlag = src.activeSelfFlag;
			Transform st = src.transform, dt = dst.transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach (Transform child in st.children) {
				if (child.destroyed) continue;
				GameObject cc = CloneNode(child.go, map, pairs);
				cc.transform.parentT = dt;
				dt.children.Add(cc.transform);
			}
			return dst;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in FieldsOf(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0, IsEngine(f.DeclaringType)));
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] FieldsOf(Type type) {
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType) {
				bool engine = IsEngine(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (engine) {
						list.Add(f);
					} else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			result = list.ToArray();
			fieldCache[type] = result;
			return result;
		}

		static bool IsSerializable(Type t) {
			bool ok;
			if (serializableCache.TryGetValue(t, out ok)) return ok;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				ok = true;
			} else if (t.IsArray) {
				ok = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				ok = IsElement(t.GetGenericArguments()[0]);
			} else if (t.IsValueType && t.Namespace == "UnityEngine") {
				ok = true;
			} else {
				ok = !t.IsGenericType && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly
					&& t.IsDefined(typeof(SerializableAttribute), false);
			}
			serializableCache[t] = ok;
			return ok;
		}

		static bool IsElement(Type e) {
			return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(e);
		}

		// deep copy as Unity's serializer does: Object references shared or remapped, containers and [Serializable] classes copied
		internal static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engine) {
			// A null field stays null in the copy; Unity's serializer has no null for a plain
			// [Serializable] class field and gives the clone a fresh instance instead.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) {
				object m;
				return map != null && map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			Array arr = v as Array;
			if (arr != null) {
				if (arr.Rank != 1) return engine ? arr.Clone() : null;
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, engine), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1, engine));
				return nl;
			}
			if (engine) {
				IDictionary d = v as IDictionary;
				if (d == null || t.GetConstructor(Type.EmptyTypes) == null) return v;
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, depth + 1, true);
				return nd;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (!IsSerializable(t) || depth > 7) return t.IsValueType ? v : null;
			object copy = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1, false));
			return copy;
		}
	}

	// finds a class by name in the loaded assemblies (AddComponent(string), Resources)
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
		static readonly Dictionary<Assembly, Dictionary<string, Type>> byName = new Dictionary<Assembly, Dictionary<string, Type>>();
		static readonly string[] gameAssemblies = { "UnityEngine", "Assembly-CSharp", "Plugins" };

		internal static Type Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			Type t;
			if (cache.TryGetValue(name, out t)) return t;
			t = Search(name);
			if (t == null) {
				foreach (string a in gameAssemblies) {
					try { Assembly.Load(a); } catch (Exception) { }
				}
				t = Search(name);
			}
			cache[name] = t;
			return t;
		}

		static Type Search(string name) {
			Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
			foreach (string an in gameAssemblies)
				foreach (Assembly asm in loaded) {
					if (asm.GetName().Name != an) continue;
					Type t = asm.GetType(name, false);
					if (t != null) return t;
					if (NamesOf(asm).TryGetValue(name, out t)) return t;
				}
			foreach (Assembly asm in loaded) {
				Type t = asm.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		static Dictionary<string, Type> NamesOf(Assembly asm) {
			Dictionary<string, Type> d;
			if (byName.TryGetValue(asm, out d)) return d;
			d = new Dictionary<string, Type>();
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type t in types)
				if (t != null && !t.IsNested && !d.ContainsKey(t.Name)) d[t.Name] = t;
			byName[asm] = d;
			return d;
		}
	}

	// messages by method name, public or not, found through the class hierarchy
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Methods(Type type, string name) {
			MethodInfo[] r;
			var key = (type, name);
			if (cache.TryGetValue(key, out r)) return r;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			r = list.ToArray();
			cache[key] = r;
			return r;
		}

		internal static MethodInfo Find0(Type type, string name) {
			foreach (MethodInfo m in Methods(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// calls name(value) if such a method takes it, else name(); false when there is no such method
		internal static bool Send(object target, string name, object value, bool hasValue, out object result) {
			result = null;
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			if (hasValue) {
				foreach (MethodInfo m in ms) {
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != 1) continue;
					Type pt = ps[0].ParameterType;
					if (value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value)) {
						result = Invoke(m, target, new object[] { value });
						return true;
					}
				}
			}
			foreach (MethodInfo m in ms) {
				if (m.GetParameters().Length == 0) {
					result = Invoke(m, target, null);
					return true;
				}
			}
			if (!hasValue) {
				foreach (MethodInfo m in ms) {
					ParameterInfo p = m.GetParameters()[0];
					if (p.IsOptional) {
						result = Invoke(m, target, new object[] { p.DefaultValue });
						return true;
					}
				}
			}
			return false;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}
	}
}
