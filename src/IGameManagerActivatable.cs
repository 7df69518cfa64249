/// <summary>
/// Setup contract with an Initialize step and an Activate step.
/// </summary>
public interface IGameManagerActivatable
{
	void Activate();
	void Initialize();
}
