/*
 * A ScriptableObject asset of tuning values: a named list of Vehicle.Param entries plus global,
 * energy, cold, pepper, rocket and gyro settings read by the player code.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerParam : ScriptableObject
{
	/// <summary>
	/// Serializable so that the name and param pairs are stored in the asset. The constructor only
	/// stores both arguments.
	/// </summary>
	[System.Serializable]
	public class Pair
	{
		public string name;
		public Vehicle.Param param;

		public Pair(string name_, Vehicle.Param param_)
		{
			name = name_;
			param = param_;
		}
	}
	
	public List<Pair> vehiParam;
	
	public int tapsForFreedom;
	public float timeForFreedom;
	
	//	GLOBALS
	public float globalScale;
	public int trail1Speed;
	public int trail2Speed;
	public int trail3Speed;
	public int trail4Speed;
	
	public Player.VehicleType startVehicleType;
	public Vector3 startPos;
	public float maxEnergy;
	public float tumbleTapEnergy;
	public float energyUpgrade1;
	public float energyUpgrade2;
	public float energyUpgrade3;
	public float boostSlow;
	public float slowdownSpeedup;
	public float geyserJump;
	public float tumbleRotateSpeed;
	public float tumbleHorizontalSpeed;
	public float tumbleVerticalSpeed;
	public float tumbleVerticalForce;
	//	COLD
	public float coldTime;
	public float frozenTap;
	public float frozenTapEnergy;
	/// <summary>
	/// GyroRest divides cold lift by this value and uses 1 when it is 0.
	/// </summary>
	public float coldDown;
	public float coldStartingTime;
	//	PEPPER
	public float pepperAddVelocity;
	//	ROCKET
	public float halfRocketTime;
	public float halfRocketSpeed;
	public float halfRocketSlow;
	public float medicine;
	public float medicineChest;
	/// <summary>
	/// GyroRest reads these in degrees of eulerAngles.z. delta is the half-width of the clamp
	/// around the target, and touch is added to the 345 target.
	/// </summary>
	public float gyroAngleDelta;
	public float gyroAngleTouch;
	/// <summary>
	/// Down is the gain for negative tilt error and Up the gain for positive or zero error. Smooth
	/// scales the damping against angular velocity.
	/// </summary>
	public float gyroAngleForceDownKoef;
	public float gyroAngleForceUpKoef;
	public float gyroAngleForceSmoothKoef;
}
