// Plain stand-in of Unity's Mesh, MeshFilter and GameObject.CreatePrimitive: arrays and bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public partial class Mesh
	{
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];
		Bounds _bounds;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		// uv1 and uv2 are the same second set, as in Unity 4
		public Vector2[] uv1 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		// setting the triangles recalculates the bounds, as in Unity
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); RecalculateBounds(); } }
		public int vertexCount { get { return _vertices.Length; } }
		public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

		public void Clear() {
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_colors = new Color[0];
			_triangles = new int[0];
			_bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds() {
			if (_vertices.Length == 0) {
				_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 mn = _vertices[0], mx = _vertices[0];
			foreach (Vector3 v in _vertices) {
				mn = Vector3.Min(mn, v);
				mx = Vector3.Max(mx, v);
			}
			_bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
		}

		public void RecalculateNormals() {
			var n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] = n[a] + f;
				n[b] = n[b] + f;
				n[c] = n[c] + f;
			}
			for (int i = 0; i < n.Length; i++) n[i].Normalize();
			_normals = n;
		}

		public void Optimize() { }

		internal Mesh Copy() {
			var m = new Mesh { _vertices = Copy(_vertices), _normals = Copy(_normals), _uv = Copy(_uv), _uv2 = Copy(_uv2),
				_colors = Copy(_colors), _triangles = Copy(_triangles), _bounds = _bounds };
			m.name = name;
			return m;
		}

		// a primitive's mesh: faces of 4 vertices, clockwise seen from outside, as Unity's
		internal static Mesh Primitive(PrimitiveType type) {
			var v = new List<Vector3>();
			var nr = new List<Vector3>();
			var uv = new List<Vector2>();
			var t = new List<int>();
			if (type == PrimitiveType.Cube) {
				Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
				for (int i = 0; i < 6; i++) {
					Vector3 n = axes[i % 3] * (i < 3 ? 1f : -1f), side = axes[(i + 1) % 3];
					Face(v, nr, uv, t, n * 0.5f, Vector3.Cross(n, side) * 0.5f, side * 0.5f, n);
				}
			} else if (type == PrimitiveType.Plane) {
				Face(v, nr, uv, t, Vector3.zero, new Vector3(5f, 0f, 0f), new Vector3(0f, 0f, 5f), Vector3.up);
			} else if (type == PrimitiveType.Quad) {
				Face(v, nr, uv, t, Vector3.zero, new Vector3(0.5f, 0f, 0f), new Vector3(0f, 0.5f, 0f), -Vector3.forward);
			} else {
				throw new System.NotSupportedException("CreatePrimitive(" + type + ")");
			}
			var m = new Mesh { name = type.ToString() };
			m.vertices = v.ToArray();
			m.normals = nr.ToArray();
			m.uv = uv.ToArray();
			m.triangles = t.ToArray();
			return m;
		}

		// corners c-u-v, c-u+v, c+u+v, c+u-v where u x v points against n
		static void Face(List<Vector3> v, List<Vector3> nr, List<Vector2> uv, List<int> t, Vector3 c, Vector3 u, Vector3 w, Vector3 n) {
			int b = v.Count;
			v.Add(c - u - w);
			v.Add(c - u + w);
			v.Add(c + u + w);
			v.Add(c + u - w);
			uv.Add(new Vector2(0f, 0f));
			uv.Add(new Vector2(0f, 1f));
			uv.Add(new Vector2(1f, 1f));
			uv.Add(new Vector2(1f, 0f));
			for (int i = 0; i < 4; i++) nr.Add(n);
			t.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
		}
	}

	public partial class MeshFilter
	{
		[SerializeField] Mesh _sharedMesh;
		[System.NonSerialized] Mesh _instance;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }

		// as Unity: the first get makes this filter its own copy of a shared mesh (a new mesh when there is none)
		public Mesh mesh {
			get {
				if (_sharedMesh == null) {
					_sharedMesh = new Mesh();
				} else if (!ReferenceEquals(_sharedMesh, _instance)) {
					Mesh m = _sharedMesh.Copy();
					m.name = _sharedMesh.name + " Instance";
					_sharedMesh = m;
				}
				_instance = _sharedMesh;
				return _sharedMesh;
			}
			set { _sharedMesh = _instance = value; }
		}
	}

	public partial class GameObject
	{
		static Material defaultMaterial;

		public static GameObject CreatePrimitive(PrimitiveType type) {
			Mesh m = Mesh.Primitive(type);
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = m;
			if (defaultMaterial == null) defaultMaterial = new Material((Shader)null) { name = "Default-Diffuse" };
			go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial;
			if (type == PrimitiveType.Cube) {
				go.AddComponent<BoxCollider>();
			} else {
				go.AddComponent<MeshCollider>().sharedMesh = m;
			}
			return go;
		}
	}
}
