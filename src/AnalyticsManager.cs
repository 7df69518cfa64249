/// <summary>
/// Starts a Flurry session with the configured key on activation, and EndSessionWithFlurry ends it.
/// </summary>
public class AnalyticsManager : BaseGameLogicManager
{
	public string flurryApiKey;

	public override void Activate() {
		Flurry.StartSession(flurryApiKey);
	}

	public void EndSessionWithFlurry() {
		Flurry.EndSession();
	}
}
