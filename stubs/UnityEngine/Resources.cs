// Plain stand-in of Unity's Resources: loads the game's assets from Resources/<path>.json (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Ctx
		{
			public string file;
			public GameObject root;
		}

		public static Object Load(string path) {
			Object o;
			if (cache.TryGetValue(path, out o) && o != null) {
				return o;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) {
				return null;
			}
			var ctx = new Ctx { file = "Resources/" + path + ".json" };
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			JsonDocument doc;
			try {
				doc = JsonDocument.Parse(File.ReadAllText(file), options);
			} catch (JsonException e) {
				throw new FormatException(ctx.file + ": " + e.Message, e);
			}
			using (doc) {
				JsonElement r = doc.RootElement, typeName;
				try {
					if (r.TryGetProperty("type", out typeName)) {
						o = NewAsset(typeName.GetString(), ctx);
						o.name = Path.GetFileName(path);
						cache[path] = o;
						Fill(o, r, ctx);
					} else {
						var pending = new List<KeyValuePair<object, JsonElement>>();
						ctx.root = Build(r, null, pending, ctx);
						o = ctx.root;
						cache[path] = o;
						foreach (var p in pending) {
							SetFields(p.Key, p.Value, ctx);
						}
					}
				} catch {
					cache.Remove(path);
					throw;
				}
			}
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance) { return As(Load(path), systemTypeInstance); }

		// the object if it is a t; for a component type, the GameObject's component; else null
		static Object As(Object o, Type t) {
			var go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(t)) {
				o = go.GetComponent(t);
			}
			return o != null && t.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// Nothing is freed in this stub, and every loaded asset stays cached until ClearCache;
		/// Unity unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		/// <summary>
		/// Does nothing in this stub, and the asset stays in the cache; Unity frees the asset and
		/// refuses GameObjects and components.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		// forgets every loaded asset (Host.Reset calls it between tests)
		internal static void ClearCache() { cache.Clear(); }

		static Exception Error(Ctx c, string message) { return new FormatException(c.file + ": " + message); }

		static Type FindType(string name, Ctx c) {
			Type t = name == null ? null : TypeFinder.Find(name);
			if (t == null) {
				throw Error(c, "unknown class '" + name + "'");
			}
			return t;
		}

		static Object NewAsset(string typeName, Ctx c) {
			Type t = FindType(typeName, c);
			if (!typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) {
				throw Error(c, typeName + " is not an asset class");
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t, false);
			return (Object)Activator.CreateInstance(t, true);
		}

		// sets the asset's fields; a ScriptableObject then gets Awake and OnEnable, as Unity sends them on load
		static void Fill(Object o, JsonElement e, Ctx c) {
			JsonElement f;
			if (e.TryGetProperty("fields", out f)) SetFields(o, f, c);
			var so = o as ScriptableObject;
			if (so != null) so.AwakeAndEnable();
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending, Ctx c) {
			JsonElement v;
			var go = GameObject.CreateTemplate(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			Transform tr = go.transform;
			if (parent != null) {
				tr.parent = parent;
			}
			if (e.TryGetProperty("position", out v)) tr.localPosition = (Vector3)Value(v, typeof(Vector3), c);
			if (e.TryGetProperty("rotation", out v)) tr.localRotation = (Quaternion)Value(v, typeof(Quaternion), c);
			if (e.TryGetProperty("scale", out v)) tr.localScale = (Vector3)Value(v, typeof(Vector3), c);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("components", out v)) {
				var added = new List<Component>();
				foreach (JsonElement ce in v.EnumerateArray()) {
					JsonElement tn, f;
					Type t = FindType(ce.TryGetProperty("type", out tn) ? tn.GetString() : null, c);
					if (!typeof(Component).IsAssignableFrom(t)) {
						throw Error(c, t.Name + " is not a component");
					}
					Component comp = go.GetComponent(t);
					if (comp == null || (added.Contains(comp) && t != typeof(Transform))) {
						comp = go.AddComponent(t);
						if (comp == null) throw Error(c, "can't add a " + t.Name);
					}
					added.Add(comp);
					if (ce.TryGetProperty("enabled", out f)) SetMember(comp, "enabled", f, c);
					if (ce.TryGetProperty("fields", out f)) pending.Add(new KeyValuePair<object, JsonElement>(comp, f));
				}
			}
			if (e.TryGetProperty("children", out v)) {
				foreach (JsonElement ch in v.EnumerateArray()) {
					Build(ch, tr, pending, c);
				}
			}
			if (e.TryGetProperty("active", out v)) go.active = v.GetBoolean();
			return go;
		}

		static void SetFields(object target, JsonElement e, Ctx c) {
			foreach (JsonProperty p in e.EnumerateObject()) {
				SetMember(target, p.Name, p.Value, c);
			}
		}

		static void SetMember(object target, string name, JsonElement v, Ctx c) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, All);
				if (f != null && !f.IsInitOnly) {
					f.SetValue(target, Value(v, f.FieldType, c));
					return;
				}
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) {
					p.SetValue(target, Value(v, p.PropertyType, c));
					return;
				}
			}
			throw Error(c, "unknown field '" + name + "' of " + target.GetType().Name);
		}

		static object Value(JsonElement v, Type t, Ctx c) {
			t = Nullable.GetUnderlyingType(t) ?? t;
			JsonValueKind k = v.ValueKind;
			try {
				if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
				if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
				if (t == typeof(bool)) return v.GetBoolean();
				if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
				if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
				if (k == JsonValueKind.Array) {
					if (t.IsArray) {
						Type et = t.GetElementType();
						var a = Array.CreateInstance(et, v.GetArrayLength());
						int i = 0;
						foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Value(x, et, c), i++);
						return a;
					}
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
						Type et = t.GetGenericArguments()[0];
						var l = (IList)Activator.CreateInstance(t);
						foreach (JsonElement x in v.EnumerateArray()) l.Add(Value(x, et, c));
						return l;
					}
					var n = new float[v.GetArrayLength()];
					int j = 0;
					foreach (JsonElement x in v.EnumerateArray()) n[j++] = x.GetSingle();
					float n2 = n.Length > 2 ? n[2] : 0f, n3 = n.Length > 3 ? n[3] : 0f;
					if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
					if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n2);
					if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n2, n3);
					if (t == typeof(Quaternion)) return n.Length == 3 ? Quaternion.Euler(n[0], n[1], n[2]) : new Quaternion(n[0], n[1], n[2], n[3]);
					if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
					if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				}
				if (k == JsonValueKind.Object) {
					JsonElement x;
					if (v.TryGetProperty("ref", out x)) return Pick(Ref(x.GetString(), c), t, c, x.GetString());
					if (v.TryGetProperty("asset", out x)) {
						Object o = Load(x.GetString());
						if (o == null) throw Error(c, "no asset Resources/" + x.GetString() + ".json");
						return Pick(o, t, c, x.GetString());
					}
					if (typeof(Object).IsAssignableFrom(t) && v.TryGetProperty("type", out x)) {
						Object o = NewAsset(x.GetString(), c);
						Fill(o, v, c);
						return Pick(o, t, c, x.GetString());
					}
					if (!typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t != typeof(object)) {
						object o = t.IsValueType || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
						SetFields(o, v, c);
						return o;
					}
				}
			} catch (FormatException) {
				throw;
			} catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException || e is MissingMethodException) {
				throw Error(c, "can't read " + v.GetRawText() + " as " + t.Name + ": " + e.Message);
			}
			throw Error(c, "can't read " + v.GetRawText() + " as " + t.Name);
		}

		static GameObject Ref(string path, Ctx c) {
			if (c.root == null) throw Error(c, "a ref outside a prefab");
			Transform tr = c.root.transform;
			if (path != "") {
				foreach (string part in path.Split('/')) {
					Transform found = null;
					for (int i = 0; i < tr.childCount && found == null; i++) {
						if (tr.GetChild(i).name == part) found = tr.GetChild(i);
					}
					if (found == null) throw Error(c, "no child '" + path + "'");
					tr = found;
				}
			}
			return tr.gameObject;
		}

		static object Pick(Object o, Type t, Ctx c, string what) {
			o = As(o, t);
			if (o == null) throw Error(c, "'" + what + "' has no " + t.Name);
			return o;
		}
	}
}
