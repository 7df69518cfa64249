/// <summary>
/// Thin layer over GameCenter: activation authenticates the user only when not yet signed in, and
/// the other methods pass progress, scores and screens straight through.
/// </summary>
public class GameCenterManager : BaseGameLogicManager
{
	public override void Activate() {
		if (!GameCenter.isAuthenticated) {
			GameCenter.Authenticate();
		}
	}

	public bool IsUserAuthenticated() {
		return GameCenter.isAuthenticated;
	}

	public void ReportProgress(string achievementId, float percent) {
		GameCenter.ReportProgress(achievementId, percent);
	}

	public void ReportScore(string leaderboardId, long score) {
		GameCenter.ReportScore(leaderboardId, score);
	}

	public void ShowAchievements() {
		GameCenter.ShowAchievements();
	}

	public void ShowLeaderboard() {
		GameCenter.ShowLeaderboard();
	}
}
