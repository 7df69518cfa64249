/*
 * Checks whether the player's vehicle is a Gyro with the flagged chassis parts fitted, combining
 * the per-part tests by OR or AND, each test optionally inverted.
 */
using System;
using UnityEngine;

public class VehicleGyroCondition : Condition
{
	public VehicleGyroCondition.GyroChassis gyroChassis;

	public LogicOperator logicOperator;

	public override bool Check()
	{
		Gyro gyro = Game.player.vehicle as Gyro;
		if (!gyro)
		{
			return false;
		}
		if (this.logicOperator == LogicOperator.OR)
		{
			// Any flagged part whose level test (level above 0, possibly inverted) passes makes
			// this true.
			return (this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroWheels) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Wheel) > 0) || ((this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroSkis) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Ski) > 0)) || ((this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroPogo) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Pogo) > 0));
		}
		// All three flags must be set and each part test pass; for example, flags Wheels|Skis
		// return false because Pogo is unflagged.
		return (this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroWheels) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Wheel) > 0) && (this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroSkis) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Ski) > 0) && ((this.gyroChassis & VehicleGyroCondition.GyroChassis.GyroPogo) != 0 && this._getFlagInversed(gyro.GetPartLevel(Gyro.Upgrade.Pogo) > 0));
	}

	private bool _getFlagInversed(bool result)
	{
		if (!this.inverse)
		{
			return result;
		}
		return !result;
	}

	public override string ToString()
	{
		// With inversion and Wheels|Skis flagged this yields "VehicleGyroCondition non GyroWheels,
		// GyroSkis".
		return base.GetType().Name + ((!this.inverse) ? " " : " non ") + this.gyroChassis;
	}

	[Flags]
	public enum GyroChassis
	{
		GyroWheels = 1,
		GyroSkis = 2,
		GyroPogo = 4
	}
}
