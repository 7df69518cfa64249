// Plain stand-in of Unity's Mesh, MeshFilter and GameObject.CreatePrimitive: arrays and bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public partial class Mesh
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		int[] _triangles = new int[0];

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		// uv1 and uv2 are the same second set, as in Unity 4
		public Vector2[] uv1 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		// setting the triangles recalculates the bounds, as in Unity
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); RecalculateBounds(); } }
		public Bounds bounds { get; private set; }

		public void Clear() {
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_triangles = new int[0];
			bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds() {
			if (_vertices.Length == 0) {
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 mn = _vertices[0], mx = _vertices[0];
			foreach (Vector3 v in _vertices) {
				mn = Vector3.Min(mn, v);
				mx = Vector3.Max(mx, v);
			}
			bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
		}

		public void Optimize() { }

		internal Mesh Copy() {
			return new Mesh { name = name, _vertices = Copy(_vertices), _uv = Copy(_uv), _uv2 = Copy(_uv2), _triangles = Copy(_triangles), bounds = bounds };
		}

		// the unit cube: 6 faces of 4 vertices, each face's corners c-u-w, c-u+w, c+u+w, c+u-w
		internal static Mesh Cube() {
			var v = new List<Vector3>();
			var uv = new List<Vector2>();
			var t = new List<int>();
			Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
			for (int i = 0; i < 6; i++) {
				Vector3 n = axes[i % 3] * (i < 3 ? 0.5f : -0.5f), w = axes[(i + 1) % 3] * 0.5f, u = Vector3.Cross(n, w) * 2f;
				int b = v.Count;
				v.AddRange(new[] { n - u - w, n - u + w, n + u + w, n + u - w });
				uv.AddRange(new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) });
				t.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
			}
			var m = new Mesh { name = "Cube" };
			m.vertices = v.ToArray();
			m.uv = uv.ToArray();
			m.triangles = t.ToArray();
			return m;
		}
	}

	public partial class MeshFilter
	{
		[System.NonSerialized] Mesh _instance;

		public Mesh sharedMesh { get; set; }

		// as Unity: the first get makes this filter its own copy of a shared mesh (a new mesh when there is none)
		public Mesh mesh {
			get {
				if (sharedMesh == null) {
					sharedMesh = new Mesh();
				} else if (!ReferenceEquals(sharedMesh, _instance)) {
					Mesh m = sharedMesh.Copy();
					m.name = sharedMesh.name + " Instance";
					sharedMesh = m;
				}
				_instance = sharedMesh;
				return sharedMesh;
			}
			set { sharedMesh = _instance = value; }
		}
	}

	public partial class GameObject
	{
		static Material defaultMaterial;

		// only the cube, the one primitive the game makes
		public static GameObject CreatePrimitive(PrimitiveType type) {
			if (type != PrimitiveType.Cube) throw new System.NotSupportedException("CreatePrimitive(" + type + ")");
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
			if (defaultMaterial == null) defaultMaterial = new Material((Shader)null) { name = "Default-Diffuse" };
			go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial;
			go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
