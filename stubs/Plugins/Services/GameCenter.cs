// Plain stand-in of Game Center: signs in at once and records each score and achievement report.
using System.Collections.Generic;
using UnityEngine;

public static class GameCenter
{
	public static bool isAuthenticated;
	public static List<string> reports = new List<string>();

	public static void Authenticate() {
		isAuthenticated = true;
		Debug.Log("GameCenter: authenticated");
	}

	public static void ReportScore(string leaderboardId, long score) {
		Record("score " + leaderboardId + " " + score);
	}

	public static void ReportProgress(string achievementId, float percent) {
		Record("progress " + achievementId + " " + percent);
	}

	public static void ShowLeaderboard() {
		Debug.Log("GameCenter: show leaderboard");
	}

	public static void ShowAchievements() {
		Debug.Log("GameCenter: show achievements");
	}

	static void Record(string report) {
		reports.Add(report);
		Debug.Log("GameCenter: " + report);
	}
}
