/// <summary>
/// Surface of a stage, which picks the gyro's chassis and the ground effects.
/// </summary>
public enum StageType
{
	Ground,
	Sand,
	Water,
	Ice,
	Rock
}
