/// <summary>
/// The garage dog's animated sprite; DogState holds the names of its clips.
/// </summary>
public class UIDogAnimationSprite : tk2dAnimatedSprite
{
	public static class DogState
	{
		public const string ThinkPoition = "ThinkPoition";
	}
}
