/// <summary>
/// Marks entities the player takes (items and their clusters).
/// </summary>
public interface ITakeEntity
{
}
