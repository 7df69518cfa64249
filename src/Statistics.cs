/*
 * Keeps lifetime totals of attempts, finished games, score and thoughts in a JSON file under the
 * game data path. The totals are loaded on activation and written back after each event that
 * changes them. Activate has to run first, so that the loaded totals are the ones being added to.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

public class Statistics : BaseGameLogicManager
{
	public int attempts;
	public int numberOfCompleteGames;
	public int overalScore;
	public int overalThought;

	public static string GetDataPath() {
		return string.Format("{0}/{1}", GameManager.GetDataPath(), "Statistics");
	}

	public static string GetFilePath() {
		return string.Format("{0}/{1}", GetDataPath(), "Statistics.json");
	}

	private void Load() {
		// Zeroed first, so with no file every total starts at 0.
		attempts = numberOfCompleteGames = overalScore = overalThought = 0;
		if (File.Exists(GetFilePath())) {
			JsonData data = JsonMapper.ToObject(File.ReadAllText(GetFilePath()));
			attempts = (int)data["attempts"];
			numberOfCompleteGames = (int)data["numberOfCompleteGames"];
			overalScore = (int)data["overalScore"];
			overalThought = (int)data["overalThought"];
		}
	}

	private void Save() {
		if (!Directory.Exists(GetDataPath())) {
			Directory.CreateDirectory(GetDataPath());
		}
		// The keys match the ones Load reads, so a saved file loads back into the same fields.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("attempts", attempts);
		dictionary.Add("numberOfCompleteGames", numberOfCompleteGames);
		dictionary.Add("overalScore", overalScore);
		dictionary.Add("overalThought", overalThought);
		File.WriteAllText(GetFilePath(), JsonMapper.ToJson(dictionary));
	}

	// UserData keeps the run's thoughts in currentGameThoughts until the next start.
	private void GameOver() {
		attempts++;
		overalThought += GameManager.userData.currentGameThoughts;
		Save();
	}

	private void PlayerCompleteGame() {
		numberOfCompleteGames++;
		Save();
	}

	private void PlayerGetOverallScores(int value) {
		overalScore += value;
		Save();
	}

	public override void Activate() {
		Load();
		Game.GameOver += GameOver;
		Game.PlayerCompleteGame += PlayerCompleteGame;
		Game.PlayerGetOverallScores += PlayerGetOverallScores;
	}
}
