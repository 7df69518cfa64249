// Plain stand-in of Unity's joints: a jointed body keeps its pose to the connected one; a hinge turns about its axis.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct JointMotor
	{
		public float targetVelocity;
		public float force;
		public bool freeSpin;
	}

	public struct JointLimits
	{
		public float min;
		public float max;
	}

	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	[RequireComponent(typeof(Rigidbody))]
	public partial class Joint : Component
	{
		internal static readonly List<Joint> all = new List<Joint>();

		[SerializeField] Rigidbody _connectedBody;
		[SerializeField] Vector3 _anchor;
		[SerializeField] Vector3 _axis = Vector3.right;

		// hinge state: angle in degrees from the pose at connection, relative speed in rad/s
		[System.NonSerialized] internal float angle, speed;

		public Joint() {
			all.Add(this);
		}

		public Rigidbody connectedBody {
			get { return _connectedBody; }
			set { _connectedBody = value; angle = 0f; speed = 0f; }
		}
		public Vector3 anchor { get { return _anchor; } set { _anchor = value; } }
		public Vector3 axis { get { return _axis; } set { _axis = value; } }
	}

	public class FixedJoint : Joint { }

	public partial class HingeJoint : Joint
	{
		[SerializeField] JointMotor _motor;
		[SerializeField] JointLimits _limits;
		[SerializeField] JointSpring _spring;
		[SerializeField] bool _useMotor;
		[SerializeField] bool _useLimits;
		[SerializeField] bool _useSpring;

		public JointMotor motor { get { return _motor; } set { _motor = value; } }
		public JointLimits limits { get { return _limits; } set { _limits = value; } }
		public JointSpring spring { get { return _spring; } set { _spring = value; } }
		public bool useMotor { get { return _useMotor; } set { _useMotor = value; } }
		public bool useLimits { get { return _useLimits; } set { _useLimits = value; } }
		public bool useSpring { get { return _useSpring; } set { _useSpring = value; } }

		// Turns the hinge for one step from the torque about its axis (world), returns the angle change in degrees.
		internal float Turn(Rigidbody b, Vector3 pos, Vector3 axisW, Vector3 anchorW, Vector3 torque, float dt) {
			Vector3 arm = pos - anchorW;
			Vector3 armP = arm - axisW * Vector3.Dot(arm, axisW);
			float inertia = b.InertiaAbout(axisW) + b.M * armP.sqrMagnitude;
			float t = Vector3.Dot(torque + Vector3.Cross(arm, Physics.gravity * (b.useGravity ? b.M : 0f)), axisW);
			if (_useSpring)
				t += _spring.spring * (_spring.targetPosition - angle) * Mathf.Deg2Rad - _spring.damper * speed;
			speed += t / inertia * dt;
			if (_useMotor) {
				float target = _motor.targetVelocity * Mathf.Deg2Rad;
				float step = _motor.force / inertia * dt;
				if (!(_motor.freeSpin && Mathf.Abs(speed) > Mathf.Abs(target) && speed * target >= 0f))
					speed = speed < target ? Mathf.Min(speed + step, target) : Mathf.Max(speed - step, target);
			}
			speed *= Mathf.Clamp01(1f - b.angularDrag * dt);
			float old = angle;
			angle += speed * dt * Mathf.Rad2Deg;
			if (_useLimits && (angle < _limits.min || angle > _limits.max)) {
				angle = Mathf.Clamp(angle, _limits.min, _limits.max);
				speed = 0f;
			}
			return angle - old;
		}
	}

	public class SpringJoint : Joint
	{
		[SerializeField] float _spring = 2f;
		[SerializeField] float _damper = 0.2f;
		[SerializeField] float _minDistance;
		[SerializeField] float _maxDistance;

		public float spring { get { return _spring; } set { _spring = value; } }
		public float damper { get { return _damper; } set { _damper = value; } }
		public float minDistance { get { return _minDistance; } set { _minDistance = value; } }
		public float maxDistance { get { return _maxDistance; } set { _maxDistance = value; } }
	}

	public class CharacterJoint : Joint
	{
		[SerializeField] Vector3 _swingAxis = Vector3.up;

		public Vector3 swingAxis { get { return _swingAxis; } set { _swingAxis = value; } }
	}
}
