/*
 * Decides when to ask for a rating, keeping its counters in PlayerPrefs. Each game over counts one
 * game, and the window is due once enough games were played, the reminder time has passed and
 * neither rate nor cancel was chosen. Choosing later resets the count and sets the next time.
 */
using System;
using UnityEngine;

public class RateAppManager : BaseGameLogicManager
{
	public string rateUrl;
	// Games to play before the first request and again after "later".
	public int gamesBeforeAsk = 3;
	public int remindLaterDays = 1;

	public static bool isAddScore;

	public static int GetUnixTime() {
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public bool IsShowRateAppWindow() {
		return PlayerPrefs.GetInt("rateAppNever", 0) == 0 && PlayerPrefs.GetInt("rateAppGames", 0) >= gamesBeforeAsk && GetUnixTime() >= PlayerPrefs.GetInt("rateAppNextTime", 0);
	}

	public override void Activate() {
		Game.GameOver += GameOver;
		Game.RateWindowOnClickRate += OnClickRate;
		Game.RateWindowOnClickRemindMeLater += OnClickRemindMeLater;
		Game.RateWindowOnClickCancel += OnClickCancel;
	}

	private void GameOver() {
		PlayerPrefs.SetInt("rateAppGames", PlayerPrefs.GetInt("rateAppGames", 0) + 1);
	}

	private void OnClickRate() {
		PlayerPrefs.SetInt("rateAppNever", 1);
		Application.OpenURL(rateUrl);
	}

	private void OnClickRemindMeLater() {
		PlayerPrefs.SetInt("rateAppGames", 0);
		// 86400 seconds per day; for example, remindLaterDays 1 sets the next time one day from
		// now.
		PlayerPrefs.SetInt("rateAppNextTime", GetUnixTime() + remindLaterDays * 86400);
	}

	private void OnClickCancel() {
		PlayerPrefs.SetInt("rateAppNever", 1);
	}
}
