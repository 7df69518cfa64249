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

		// torque added since the last step (AddTorque), and per-step state of Physics.Step
		[System.NonSerialized] internal Vector3 torqueAcc, dw, p0, pn, tq;
		[System.NonSerialized] internal Quaternion r0, rn;
		[System.NonSerialized] internal Physics.Group group;
		[System.NonSerialized] internal readonly List<Collider> cols = new List<Collider>();
		Vector3 _inertiaTensor;

		public Rigidbody() {
			all.Add(this);
		}

		[field: System.NonSerialized] public Vector3 velocity { get; set; }
		[field: System.NonSerialized] public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

		// Unset, the tensor comes from the body's colliders (each a share of the mass, shifted to its offset).
		public Vector3 inertiaTensor {
			get {
				if (_inertiaTensor != Vector3.zero)
					return _inertiaTensor;
				// Every non-mesh collider counts the same here, as a unit-mass box or sphere
				// shifted by the parallel-axis term, and the mean is scaled by the mass. Unity
				// spreads the mass by collider volume and counts convex mesh colliders, so unequal
				// colliders give a different tensor there.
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
				return new Vector3(Mathf.Max(sum.x, 0.01f), Mathf.Max(sum.y, 0.01f), Mathf.Max(sum.z, 0.01f)) * M;
			}
			set { _inertiaTensor = value; }
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) {
			var torque = new Vector3(x, y, z);
			switch (mode) {
				case ForceMode.Force: torqueAcc += torque; break;
				case ForceMode.Acceleration: dw += torque * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: dw += InvInertia(torque); break;
				default: dw += torque; break;
			}
		}

		internal float M { get { return Mathf.Max(mass, 1e-7f); } }

		internal bool Frozen(RigidbodyConstraints c) {
			return (constraints & c) != 0;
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
		public Vector3 force { get; set; }
		public Vector3 relativeForce { get; set; }
		public Vector3 torque { get; set; }
		public Vector3 relativeTorque { get; set; }
	}
}
