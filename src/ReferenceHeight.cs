/// <summary>
/// Height a spawned row is placed from: Game's play height, or the ground under each item.
/// </summary>
public enum ReferenceHeight
{
	ByPlayHeight,
	ByHillGenerator
}
