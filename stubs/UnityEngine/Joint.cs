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

		Rigidbody _connectedBody;

		// hinge state: angle in degrees from the pose at connection, relative speed in rad/s
		[System.NonSerialized] internal float angle, speed;

		public Joint() {
			all.Add(this);
		}

		public Rigidbody connectedBody {
			get { return _connectedBody; }
			set { _connectedBody = value; angle = 0f; speed = 0f; }
		}
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
	}

	public class FixedJoint : Joint { }

	public partial class HingeJoint : Joint
	{
		public JointMotor motor { get; set; }
		public JointLimits limits { get; set; }
		public JointSpring spring { get; set; }
		public bool useMotor { get; set; }
		public bool useLimits { get; set; }
		public bool useSpring { get; set; }

		// Turns the hinge for one step from the torque about its axis (world), returns the angle change in degrees.
		internal float Turn(Rigidbody b, Vector3 pos, Vector3 axisW, Vector3 anchorW, Vector3 torque, float dt) {
			Vector3 arm = pos - anchorW;
			Vector3 armP = arm - axisW * Vector3.Dot(arm, axisW);
			float inertia = b.InertiaAbout(axisW) + b.M * armP.sqrMagnitude;
			float t = Vector3.Dot(torque + Vector3.Cross(arm, Physics.gravity * (b.useGravity ? b.M : 0f)), axisW);
			if (useSpring)
				t += spring.spring * (spring.targetPosition - angle) * Mathf.Deg2Rad - spring.damper * speed;
			speed += t / inertia * dt;
			if (useMotor) {
				float target = motor.targetVelocity * Mathf.Deg2Rad;
				float step = motor.force / inertia * dt;
				if (!(motor.freeSpin && Mathf.Abs(speed) > Mathf.Abs(target) && speed * target >= 0f))
					speed = speed < target ? Mathf.Min(speed + step, target) : Mathf.Max(speed - step, target);
			}
			speed *= Mathf.Clamp01(1f - b.angularDrag * dt);
			float old = angle;
			angle += speed * dt * Mathf.Rad2Deg;
			if (useLimits && (angle < limits.min || angle > limits.max)) {
				angle = Mathf.Clamp(angle, limits.min, limits.max);
				speed = 0f;
			}
			return angle - old;
		}
	}

	public class SpringJoint : Joint
	{
		public float spring { get; set; } = 2f;
		public float damper { get; set; } = 0.2f;
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis { get; set; } = Vector3.up;
	}
}
