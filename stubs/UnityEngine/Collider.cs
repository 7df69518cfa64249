// Plain stand-in of Unity's colliders: sphere, box, mesh and wheel shapes in world space for Physics.Step.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		internal enum Kind { Sphere, Box, Mesh }

		internal static readonly List<Collider> all = new List<Collider>();
		static int _serial;

		// per-step world shape: sphere centre/radius, box centre/axes/half size, AABB
		[System.NonSerialized] internal readonly int id;
		[System.NonSerialized] internal Kind kind;
		[System.NonSerialized] internal Vector3 wc, ax, ay, az, half, bmin, bmax;
		[System.NonSerialized] internal float wr;
		[System.NonSerialized] internal Rigidbody body;

		public Collider() {
			id = ++_serial;
			all.Add(this);
		}

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r)
						return r;
				}
				return null;
			}
		}

		internal virtual void UpdateShape() { }

		internal void SetSphere(Vector3 center, float radius) {
			kind = Kind.Sphere;
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(center);
			wr = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 e = new Vector3(wr, wr, wr);
			bmin = wc - e;
			bmax = wc + e;
		}

		// how far a sphere or box reaches from its centre along the unit vector n
		internal float Reach(Vector3 n) {
			if (kind == Kind.Sphere)
				return wr;
			return Mathf.Abs(Vector3.Dot(ax, n)) * half.x + Mathf.Abs(Vector3.Dot(ay, n)) * half.y + Mathf.Abs(Vector3.Dot(az, n)) * half.z;
		}

		internal Vector3[] Corners(Vector3 off) {
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++)
				v[i] = wc + off + ax * ((i & 1) != 0 ? half.x : -half.x) + ay * ((i & 2) != 0 ? half.y : -half.y) + az * ((i & 4) != 0 ? half.z : -half.z);
			return v;
		}
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void UpdateShape() {
			SetSphere(center, radius);
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void UpdateShape() {
			kind = Kind.Box;
			Quaternion r = transform.rotation;
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(center);
			ax = r * Vector3.right;
			ay = r * Vector3.up;
			az = r * Vector3.forward;
			Vector3 z = size;
			half = new Vector3(Mathf.Abs(z.x * s.x), Mathf.Abs(z.y * s.y), Mathf.Abs(z.z * s.z)) * 0.5f;
			Vector3 e = new Vector3(Reach(Vector3.right), Reach(Vector3.up), Reach(Vector3.forward));
			bmin = wc - e;
			bmax = wc + e;
		}
	}

	public partial class MeshCollider : Collider
	{
		Mesh _sharedMesh;

		// world-space vertices, kept while the mesh and the transform stay the same
		[System.NonSerialized] internal Vector3[] wv;
		[System.NonSerialized] internal int[] tris;
		[System.NonSerialized] internal bool flip;
		[System.NonSerialized] Vector3 _cp, _cs;
		[System.NonSerialized] Quaternion _cr;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; wv = null; } }
		public bool smoothSphereCollisions { get; set; }

		internal override void UpdateShape() {
			kind = Kind.Mesh;
			Transform t = transform;
			Vector3 p = t.position, s = t.lossyScale;
			Quaternion r = t.rotation;
			if (wv == null || p != _cp || s != _cs || r != _cr) {
				_cp = p; _cs = s; _cr = r;
				flip = s.x * s.y * s.z < 0f;
				Vector3[] v = _sharedMesh ? _sharedMesh.vertices : new Vector3[0];
				tris = _sharedMesh ? _sharedMesh.triangles : new int[0];
				wv = new Vector3[v.Length];
				for (int i = 0; i < v.Length; i++)
					wv[i] = t.TransformPoint(v[i]);
				bmin = bmax = v.Length > 0 ? wv[0] : p;
				foreach (Vector3 w in wv) {
					bmin = Vector3.Min(bmin, w);
					bmax = Vector3.Max(bmax, w);
				}
			}
		}
	}

	/// <summary>
	/// Only stiffness here; Unity's curve also has extremum and asymptote slip and value.
	/// </summary>
	public struct WheelFrictionCurve
	{
		public float stiffness { get; set; }
	}

	public partial class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { stiffness = 1f };
		[field: System.NonSerialized] public bool isGrounded { get; internal set; }
		[field: System.NonSerialized] public float rpm { get; internal set; }

		internal override void UpdateShape() {
			// Treated as a plain sphere here, where Unity's wheel has suspension and casts a ray
			// down to find the ground.
			SetSphere(center, radius);
		}
	}
}
