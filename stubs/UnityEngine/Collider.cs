// Plain stand-in of Unity's colliders: sphere, box, mesh and wheel shapes in world space for Physics.Step.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		internal enum Kind { Sphere, Box, Mesh }

		internal static readonly List<Collider> all = new List<Collider>();
		static int _serial;

		[SerializeField] bool _enabled = true;
		[SerializeField] bool _isTrigger;
		[SerializeField] PhysicMaterial _material;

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

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
		public PhysicMaterial material { get { return _material; } set { _material = value; } }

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

		public Bounds bounds {
			get {
				UpdateShape();
				return new Bounds((bmin + bmax) * 0.5f, bmax - bmin);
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

		internal Vector3[] Corners(Vector3 off) {
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++)
				v[i] = wc + off + ax * ((i & 1) != 0 ? half.x : -half.x) + ay * ((i & 2) != 0 ? half.y : -half.y) + az * ((i & 4) != 0 ? half.z : -half.z);
			return v;
		}
	}

	public partial class SphereCollider : Collider
	{
		[SerializeField] Vector3 _center;
		[SerializeField] float _radius = 0.5f;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }

		internal override void UpdateShape() {
			SetSphere(_center, _radius);
		}
	}

	public partial class BoxCollider : Collider
	{
		[SerializeField] Vector3 _center;
		[SerializeField] Vector3 _size = Vector3.one;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _size; } set { _size = value; } }

		internal override void UpdateShape() {
			kind = Kind.Box;
			Quaternion r = transform.rotation;
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(_center);
			ax = r * Vector3.right;
			ay = r * Vector3.up;
			az = r * Vector3.forward;
			half = new Vector3(Mathf.Abs(_size.x * s.x), Mathf.Abs(_size.y * s.y), Mathf.Abs(_size.z * s.z)) * 0.5f;
			Vector3 e = new Vector3(
				Mathf.Abs(ax.x) * half.x + Mathf.Abs(ay.x) * half.y + Mathf.Abs(az.x) * half.z,
				Mathf.Abs(ax.y) * half.x + Mathf.Abs(ay.y) * half.y + Mathf.Abs(az.y) * half.z,
				Mathf.Abs(ax.z) * half.x + Mathf.Abs(ay.z) * half.y + Mathf.Abs(az.z) * half.z);
			bmin = wc - e;
			bmax = wc + e;
		}
	}

	public partial class MeshCollider : Collider
	{
		[SerializeField] Mesh _sharedMesh;
		[SerializeField] bool _convex;
		[SerializeField] bool _smoothSphereCollisions;

		// world-space vertices, kept while the mesh and the transform stay the same
		[System.NonSerialized] internal Vector3[] wv;
		[System.NonSerialized] internal int[] tris;
		[System.NonSerialized] internal bool flip;
		[System.NonSerialized] Vector3 _cp, _cs;
		[System.NonSerialized] Quaternion _cr;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; wv = null; } }
		public bool convex { get { return _convex; } set { _convex = value; } }
		public bool smoothSphereCollisions { get { return _smoothSphereCollisions; } set { _smoothSphereCollisions = value; } }

		internal override void UpdateShape() {
			kind = Kind.Mesh;
			Transform t = transform;
			Vector3 p = t.position, s = t.lossyScale;
			Quaternion r = t.rotation;
			if (wv == null || p != _cp || s != _cs || r != _cr) {
				_cp = p; _cs = s; _cr = r;
				flip = s.x * s.y * s.z < 0f;
				Vector3[] v = _sharedMesh ? _sharedMesh.vertices : null;
				tris = _sharedMesh ? _sharedMesh.triangles : null;
				if (v == null || tris == null) {
					v = new Vector3[0];
					tris = new int[0];
				}
				wv = new Vector3[v.Length];
				bmin = bmax = p;
				for (int i = 0; i < v.Length; i++) {
					wv[i] = t.TransformPoint(v[i]);
					if (i == 0) {
						bmin = bmax = wv[0];
					} else {
						bmin = Vector3.Min(bmin, wv[i]);
						bmax = Vector3.Max(bmax, wv[i]);
					}
				}
			}
		}
	}

	public struct WheelFrictionCurve
	{
		public float stiffness { get; set; }
	}

	public partial class WheelCollider : Collider
	{
		[SerializeField] Vector3 _center;
		[SerializeField] float _radius = 0.5f;
		[SerializeField] WheelFrictionCurve _forwardFriction = new WheelFrictionCurve { stiffness = 1f };

		[System.NonSerialized] internal bool grounded;
		[System.NonSerialized] internal float _rpm;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }
		public WheelFrictionCurve forwardFriction { get { return _forwardFriction; } set { _forwardFriction = value; } }
		public bool isGrounded { get { return grounded; } }
		public float rpm { get { return _rpm; } }

		internal override void UpdateShape() {
			SetSphere(_center, _radius);
		}
	}
}
