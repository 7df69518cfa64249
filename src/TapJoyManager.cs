public class TapJoyManager : BaseGameLogicManager
{
	public string appId;
	public string secretKey;

	public override void Activate() {
		TapJoy.Connect(appId, secretKey);
		TapJoy.tapPointsReceivedEvent += TapPointsReceived;
	}

	public void ShowOffers() {
		TapJoy.ShowOffers();
	}

	public void GetTapPoints() {
		TapJoy.GetTapPoints();
	}

	// Points earned from offers become thoughts and are spent at once, so they are credited only once.
	private void TapPointsReceived(int points) {
		if (points > 0) {
			TapJoy.SpendTapPoints(points);
			Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, points);
		}
	}
}
