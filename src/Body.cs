/*
 * Defines the body Part. Its placement, anchor, angle-limit and mass values are exposed through
 * plain properties that only read or write the serialized fields. The angle torque is kept in step
 * with any attached ConstantForce. Init calls SetPos, SetRigid with 0.1, SetHinge, then SetAnim
 * with five named clips at _legSpeed.
 */
using UnityEngine;

public class Body : Part
{
	public enum State { idle, jump }

	[SerializeField] float _x;
	[SerializeField] float _y;
	[SerializeField] float _anchorX;
	[SerializeField] float _anchorY;
	[SerializeField] float _size = 10f;
	[SerializeField] float _z = -0.0001f;
	[SerializeField] float _angle = 345f;
	[SerializeField] float _mass = 0.5f;
	[SerializeField] float _legSpeed = 10f;
	[SerializeField] float _minAngle = 7f;
	[SerializeField] float _maxAngle = 17f;
	[SerializeField] float _angleForce = -50f;

	/// <summary>
	/// When a ConstantForce is attached, the getter first copies its torque.z into _angleForce;
	/// without one it returns the cached field, for example the serialized -50.
	/// </summary>
	public float angleForce
	{
		get
		{
			if (constantForce)
			{
				_angleForce = constantForce.torque.z;
			}
			return _angleForce;
		}
		set
		{
			if (constantForce)
			{
				// Replaces the whole torque vector, so any x or y torque is reset to zero.
				constantForce.torque = new Vector3(0, 0, value);
			}
			_angleForce = value;
		}
	}

	#region Public Properties

	public override float size
	{
		get
		{
			return _size;
		}
		set
		{
			_size = value;
		}
	}

	public override float x
	{
		get
		{
			return _x;
		}
		set
		{
			_x = value;
		}
	}

	public override float y
	{
		get
		{
			return _y;
		}
		set
		{
			_y = value;
		}
	}

	public override float z
	{
		get
		{
			return _z;
		}
		set
		{
			_z = value;
		}
	}

	public float anchorX
	{
		get
		{
			return _anchorX;
		}
		set
		{
			_anchorX = value;
		}
	}

	public float anchorY
	{
		get
		{
			return _anchorY;
		}
		set
		{
			_anchorY = value;
		}
	}

	public float minAngle
	{
		get
		{
			return _minAngle;
		}
		set
		{
			_minAngle = value;
		}
	}

	public float maxAngle
	{
		get
		{
			return _maxAngle;
		}
		set
		{
			_maxAngle = value;
		}
	}

	public float mass
	{
		get
		{
			return _mass;
		}
		set
		{
			_mass = value;
		}
	}

	#endregion
	#region Public Methods

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(0.1f);
		SetHinge();
		// The order of this array is the clip list handed to SetAnim, so reordering the entries
		// changes which clip each index refers to.
		SetAnim("Sprite Collections/Player/DocAnim", _size, _legSpeed,
			new string[]
			{
				"BodyIdle",
				"BodyRun",
				"Lightning",
				"LostControl",
				"FallingBody",
			});
	}

	#endregion

}
