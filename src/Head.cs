/*
 * Initializes the head Part with SetPos, SetRigid 0.1, SetHinge and SetAnim with eight named clips
 * at _animSpeed. It mirrors angleForce into any attached ConstantForce.
 */
using UnityEngine;

public class Head : Part
{
	/// <summary>
	/// fear is pinned to 5, so the values 3 and 4 have no name.
	/// </summary>
	public enum State { normal, evil, happy, fear = 5 }

	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.1587524f;
	[SerializeField] float _y = 3.031699f;
	[SerializeField] float _z = -0.0001f;
	[SerializeField] float _angle = 345f;
	[SerializeField] float _animSpeed = 6f;
	[SerializeField] float _angleForce;

	/// <summary>
	/// The getter refreshes the field from torque.z when a ConstantForce exists. The setter
	/// replaces the whole torque with only z.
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
				constantForce.torque = new Vector3(0, 0, value);
			}
			_angleForce = value;
		}
	}

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(0.1f);
		SetHinge();
		SetAnim("Sprite Collections/Player/DocAnim", _size, _animSpeed,
			new[]
			{
				"Head",
				"HeadTap",
				"HeadTapHard",
				"Tumbling",
				"FallingHead",
				"HeadRocket",
				"ColdHead",
                "PepperHead",
			});
	}
}
