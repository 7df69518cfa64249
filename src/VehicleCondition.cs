/// <summary>
/// Условие, проверяющее соответствие средству передвижения, которым управляет игрок, указанному типу
/// </summary>
public class VehicleCondition : Condition {

	/// <summary>
	/// True when the player's current vehicle type matches, flipped by inverse.
	/// </summary>
	public Player.VehicleType vehicleType;

	public override bool Check() {
		bool result = (Game.player.vehicleType == vehicleType);
		return inverse ? !result : result;
	}
	
	public override string ToString() {
		return this.GetType().Name + (inverse ? " non " : " ") + vehicleType;
	}
}
