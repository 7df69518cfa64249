// Plain stand-in of Unity's Rigidbody and ConstantForce: the state that Physics.Step integrates.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public partial class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();

		[System.NonSerialized] Vector3 _velocity;
		[System.NonSerialized] Vector3 _angularVelocity;
		[SerializeField] float _mass = 1f;
		[SerializeField] float _drag;
		[SerializeField] float _angularDrag = 0.05f;
		[SerializeField] bool _useGravity = true;
		[SerializeField] bool _isKinematic;
		[SerializeField] RigidbodyConstraints _constraints;
		[SerializeField] CollisionDetectionMode _collisionDetectionMode;
		[SerializeField] bool _inertiaSet;
		[SerializeField] Vector3 _inertiaTensor;
		[SerializeField] Quaternion _inertiaTensorRotation = Quaternion.identity;

		// forces added since the last step (AddForce/AddTorque), and per-step state of Physics.Step
		[System.NonSerialized] internal Vector3 forceAcc, torqueAcc, dv, dw, p0, pn, tq;
		[System.NonSerialized] internal Quaternion r0, rn;
		[System.NonSerialized] internal Physics.Group group;
		[System.NonSerialized] internal readonly List<Collider> cols = new List<Collider>();

		public Rigidbody() {
			all.Add(this);
		}

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
		public float mass { get { return _mass; } set { _mass = value; } }
		public float drag { get { return _drag; } set { _drag = value; } }
		public float angularDrag { get { return _angularDrag; } set { _angularDrag = value; } }
		public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }
		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public RigidbodyConstraints constraints { get { return _constraints; } set { _constraints = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return _collisionDetectionMode; } set { _collisionDetectionMode = value; } }
		public Quaternion inertiaTensorRotation { get { return _inertiaTensorRotation; } set { _inertiaTensorRotation = value; } }

		// Unset, the tensor comes from the body's colliders (each a share of the mass, shifted to its offset).
		public Vector3 inertiaTensor {
			get {
				if (_inertiaSet)
					return _inertiaTensor;
				float m = M;
				Vector3 sum = Vector3.zero;
				int n = 0;
				Quaternion inv = Quaternion.Inverse(transform.rotation);
				foreach (Collider c in cols) {
					if (c.kind == Collider.Kind.Mesh)
						continue;
					Vector3 o = inv * (c.wc - transform.position);
					Vector3 s;
					if (c.kind == Collider.Kind.Box) {
						Vector3 e = c.half * 2f;
						s = new Vector3(e.y * e.y + e.z * e.z, e.x * e.x + e.z * e.z, e.x * e.x + e.y * e.y) / 12f;
					} else {
						float r2 = 0.4f * c.wr * c.wr;
						s = new Vector3(r2, r2, r2);
					}
					sum += s + new Vector3(o.y * o.y + o.z * o.z, o.x * o.x + o.z * o.z, o.x * o.x + o.y * o.y);
					n++;
				}
				if (n == 0)
					sum = new Vector3(0.4f, 0.4f, 0.4f);
				else
					sum /= n;
				return new Vector3(Mathf.Max(sum.x, 0.01f), Mathf.Max(sum.y, 0.01f), Mathf.Max(sum.z, 0.01f)) * m;
			}
			set { _inertiaTensor = value; _inertiaSet = true; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			switch (mode) {
				case ForceMode.Force: forceAcc += force; break;
				case ForceMode.Acceleration: forceAcc += force * M; break;
				case ForceMode.Impulse: dv += force / M; break;
				default: dv += force; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			switch (mode) {
				case ForceMode.Force: torqueAcc += torque; break;
				case ForceMode.Acceleration: dw += torque * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: dw += InvInertia(torque); break;
				default: dw += torque; break;
			}
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) {
			AddTorque(new Vector3(x, y, z), mode);
		}

		internal float M { get { return Mathf.Max(_mass, 1e-7f); } }

		internal bool Frozen(RigidbodyConstraints c) {
			return (_constraints & c) != 0;
		}

		// world angular acceleration for a world torque, through the local inertia tensor
		internal Vector3 InvInertia(Vector3 torque) {
			Quaternion r = transform.rotation;
			Vector3 l = Quaternion.Inverse(r) * torque;
			Vector3 i = inertiaTensor;
			return r * new Vector3(l.x / i.x, l.y / i.y, l.z / i.z);
		}

		// inertia about a world axis
		internal float InertiaAbout(Vector3 axis) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * axis.normalized;
			Vector3 i = inertiaTensor;
			return l.x * l.x * i.x + l.y * l.y * i.y + l.z * l.z * i.z;
		}

		internal Vector3 MaskPosition(Vector3 v) {
			if (Frozen(RigidbodyConstraints.FreezePositionX)) v.x = 0f;
			if (Frozen(RigidbodyConstraints.FreezePositionY)) v.y = 0f;
			if (Frozen(RigidbodyConstraints.FreezePositionZ)) v.z = 0f;
			return v;
		}

		internal Vector3 MaskRotation(Vector3 w) {
			if (Frozen(RigidbodyConstraints.FreezeRotationX)) w.x = 0f;
			if (Frozen(RigidbodyConstraints.FreezeRotationY)) w.y = 0f;
			if (Frozen(RigidbodyConstraints.FreezeRotationZ)) w.z = 0f;
			return w;
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public partial class ConstantForce : Behaviour
	{
		[SerializeField] Vector3 _force;
		[SerializeField] Vector3 _relativeForce;
		[SerializeField] Vector3 _torque;
		[SerializeField] Vector3 _relativeTorque;

		public Vector3 force { get { return _force; } set { _force = value; } }
		public Vector3 relativeForce { get { return _relativeForce; } set { _relativeForce = value; } }
		public Vector3 torque { get { return _torque; } set { _torque = value; } }
		public Vector3 relativeTorque { get { return _relativeTorque; } set { _relativeTorque = value; } }
	}
}
