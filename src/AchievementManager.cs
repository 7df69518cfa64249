public class AchievementManager : BaseGameLogicManager
{
	public AchievementData achievementData;

	private bool _isActive;

	// Kid mode switches the achievements off, and they stay off while it is on.
	public override void Activate() {
		if (!_isActive && !GameManager.isActiveKidMode) {
			_isActive = true;
			achievementData.Activate();
		}
	}

	public void Disactivate() {
		if (_isActive) {
			_isActive = false;
			achievementData.Disactivate();
		}
	}
}
