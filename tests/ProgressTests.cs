/*
 * Boots the game through GameHarness and checks missions, ranks, the profile, sharing gifts, the
 * story reset, achievements, high scores, results and the rate dialog. Tests that need saved
 * progress boot once, write JSON fixtures under GameHarness.dataPath with Save or SaveMissions,
 * then boot again with that path so the game loads them. Other tests fire Game events directly, or
 * play a real run with PlayRun, which uses Play to step frames and close pausing tips until the
 * attempt counter rises. The checks read UI labels, saved files, PlayerPrefs and the posts and
 * reports recorded by GameCenter, Facebook and TwitterAndroid.
 */
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// J28 to J37: missions, ranks, scores, results, rate, profile, sharing, story, achievements
public class ProgressTests : GameTest
{
	static void Save(string file, string json) {
		// The folder is created first because File.WriteAllText throws when the directory is
		// missing. An existing file at the same path is overwritten.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(GameHarness.dataPath, file)));
		File.WriteAllText(Path.Combine(GameHarness.dataPath, file), json);
	}

	// a save of the missions as a game over leaves it: the first `done` missions of the group finished
	static void SaveMissions(int group, int done, int progress = 0) {
		// Every group gets four missions. With done 2 and progress 1200, entries 0 and 1 get count
		// 99999 and isDone true, entry 2 gets 1200 and false, and entry 3 gets 0 and false.
		string missions = string.Join(",", Enumerable.Range(0, 4).Select(i => "{\"currentCount\":" + (i < done ? 99999 : i == done ? progress : 0) + ",\"isDone\":" + (i < done ? "true" : "false") + "}"));
		// currentMissionIndex is set to done, so the group's current mission is the first
		// unfinished entry.
		Save("Missions/MissionGroup" + group + ".json", "{\"isActive\":false,\"currentMissionIndex\":" + done + ",\"missionsData\":[" + missions + "]}");
	}

	// J30
	[Fact]
	public void MissionsButtonListsTheCurrentMissionsAndTheRankFromTheSavedStars() {
		GameHarness.BootToMenu();
		// Group 0 is left at its third mission with 1200 counted, which is where the label's 3800
		// comes from (5000 minus 1200). Group 1 is at its second mission with nothing counted yet.
		SaveMissions(0, 2, 1200);
		SaveMissions(1, 1);
		SaveMissions(2, 0);
		GameHarness.BootToMenu(GameHarness.dataPath);

		GameHarness.Click("btnMissions");
		Host.RunFrames(10);
		Transform table = GameHarness.Find("screenCurrentMissions").transform.Find("table");
		// There is one row per group, so three groups give three rows.
		Assert.Equal(3, table.childCount);
		Assert.Equal("Travel 5000 m, [F0F050]3800[FFFFFF] to go", table.GetChild(0).Find("desc").GetComponent<UILabel>().text);
		Assert.Equal("Stay in the air for 10 seconds, [F0F050]10[FFFFFF] to go", table.GetChild(1).Find("desc").GetComponent<UILabel>().text);
		// 3 stars: the first rank up (3 stars), none yet toward the next (5)
		Assert.Equal("Dreamer", GameHarness.Label("currRank"));
		// The label text keeps NGUI colour tags in square brackets, so the expected strings
		// include them.
		Assert.Equal("[FFFFFF]Next: [AEEC88]Tinkerer (x1.4)", GameHarness.Label("nextRank"));
		Assert.Equal("[FFFFFF]Scores[AEEC88] x1.2", GameHarness.Label("scores"));
		// This checks that the rank panel has no sixth star object.
		Assert.Null(GameObject.Find("UI Root/Camera/Panel/RankPanel/ranks/star6"));
	}

	// J34
	[Fact]
	public void ProfileShowsTheSavedTotalsAndAddsTheScoreOfARunsEnd() {
		GameHarness.BootToMenu();
		// These totals seed the profile. 52000 plus the 1000 fired below should give the 53000
		// that is checked.
		Save("Statistics/Statistics.json", "{\"attempts\":4,\"numberOfCompleteGames\":1,\"overalScore\":52000,\"overalThought\":830}");
		// Four finished missions in group 0 and two in group 1 make six, which puts the profile at
		// Tinkerer, the rank the missions test lists as next.
		SaveMissions(0, 4);
		SaveMissions(1, 2);
		GameHarness.BootToMenu(GameHarness.dataPath);

		Game.TriggerPlayerGetOverallScores(1000);
		GameHarness.Click("btnProfile");
		Assert.Equal("53000", GameHarness.Label("highScores"));
		Assert.Equal("1", GameHarness.Label("completedGames"));
		Assert.Equal("830", GameHarness.Label("thoughts"));
		// 207 is 830 thoughts over 4 attempts with the fraction dropped (207.5 becomes 207).
		Assert.Equal("207", GameHarness.Label("thoughtsByGame"));
		Assert.Equal("4", GameHarness.Label("attemps"));
		Assert.Equal("Tinkerer", GameHarness.Label("rank"));
		Assert.Equal("x1.4", GameHarness.Label("multipler"));
		// The added score must reach the saved statistics, not just the label.
		Assert.Contains("\"overalScore\":53000", GameHarness.Saved("Statistics/Statistics.json"));
	}

	// J35
	[Fact]
	public void SharingGivesAGiftTheFirstTimeThenAtMostOnceADay() {
		GameHarness.BootToMenu();
		GameHarness.Click("UI Root/Camera/Panel/SlideMenu/btnFacebook");
		Host.RunFrames(5);
		Assert.StartsWith("image (", Facebook.posts.Single());
		// The first Facebook post adds 500 thoughts. The label shows +250, the gift for later
		// posts, but it stays hidden for now.
		Assert.Equal(500, GameManager.userData.thoughts);
		Assert.Equal("You got 500 thoughts for posting to Facebook!", GameHarness.Label("message"));
		Assert.Equal("+250", UIManager.facebookGiftLbl.text);
		Assert.False(UIManager.facebookGiftLbl.gameObject.active);
		GameHarness.Click("btnOk");

		GameHarness.Click("UI Root/Camera/Panel/SlideMenu/btnFacebook");
		Host.RunFrames(5);
		// A second post on the same day is still sent, but the thoughts stay at 500 and only a
		// plain message is shown.
		Assert.Equal(2, Facebook.posts.Count);
		Assert.Equal(500, GameManager.userData.thoughts);
		Assert.Equal("Message posted.", GameHarness.Label("message"));
		GameHarness.Click("btnOk");

		GameHarness.Click("UI Root/Camera/Panel/SlideMenu/btnTwitter");
		Host.RunFrames(5);
		Assert.Contains("#DocAndDog", TwitterAndroid.posts.Single());
		// Twitter has its own first-time gift, so this adds 500 more, for 1000.
		Assert.Equal(1000, GameManager.userData.thoughts);
		GameHarness.Click("btnOk");

		// a day later
		PlayerPrefs.SetInt("next-facebook-post-date", RateAppManager.GetUnixTime() - 1);
		GameHarness.Click("UI Root/Camera/Panel/SlideMenu/btnFacebook");
		Host.RunFrames(5);
		// The daily gift adds 250, and the date is then pushed into the future again.
		Assert.Equal(1250, GameManager.userData.thoughts);
		Assert.True(PlayerPrefs.GetInt("next-facebook-post-date") > RateAppManager.GetUnixTime());
	}

	// J36
	[Fact]
	public void NewStoryResetsTheDeathsTheTutorialAndTheStoryAndPlaysTheIntro() {
		GameHarness.BootToMenu();
		Save("UserData/UserData.json", "{\"thoughts\":700,\"numberOfDeaths\":2}");
		// currentStory 2 with these fields resolves to the MiddleB background, which the check
		// below confirms before the reset.
		Save("MenuBackgroundData/MenuBackgroundData.json", "{\"currentStory\":2,\"randomStory\":[1,0],\"startStory\":0,\"dogStartClaster\":2,\"dogEndClaster\":0,\"dogMiddleClaster0\":0,\"dogMiddleClaster1\":0}");
		GameHarness.BootToMenu(GameHarness.dataPath);
		MenuBackgroundData story = GameManager.userData.backgroundStoryData;
		Assert.Equal("MiddleB", story.GetCurrentBackgroundData().name);

		GameHarness.Click("btnNewstory");
		Assert.Equal("New story", GameHarness.Label("UI Root/Camera/Panel/AcceptWindow/title"));
		// The log is cleared so that the wait below only matches lines written after Accept.
		Host.log.Clear();
		GameHarness.Click("btnAccept");
		// This waits up to 10 seconds for the intro to be logged.
		Assert.True(GameHarness.RunUntil(() => Host.log.Any(l => l.Contains("intro_before_menu")), 10f));
		Assert.Contains("\"numberOfDeaths\":0", GameHarness.Saved("UserData/UserData.json"));
		// Deaths are reset while thoughts are kept.
		Assert.Contains("\"thoughts\":700", GameHarness.Saved("UserData/UserData.json"));
		Assert.Contains("\"currentStory\":0", GameHarness.Saved("MenuBackgroundData/MenuBackgroundData.json"));
		Assert.Equal("Start", story.GetCurrentBackgroundData().name);
		// This flag is set so the intro movie plays.
		Assert.Equal(1, PlayerPrefs.GetInt("isShowIntroMovie"));
	}

	// J36
	[Fact]
	public void EndOfStoryPromptShowsOnceWhenTheStoryHasWrappedAround() {
		GameHarness.BootToMenu();
		// With 9 attempts and no games completed, booting with this fixture brings up the
		// end-of-story prompt.
		Save("Statistics/Statistics.json", "{\"attempts\":9,\"numberOfCompleteGames\":0,\"overalScore\":0,\"overalThought\":0}");
		GameHarness.BootToMenu(GameHarness.dataPath);
		Assert.Equal("The story is over. Start a new one?", GameHarness.Label("UI Root/Camera/Panel/screenSocialProgress/message"));
		Assert.Equal("New story", GameHarness.Label("UI Root/Camera/Panel/screenSocialProgress/title"));
		// btnCustom dismisses the prompt, and the prompt screen is then gone.
		GameHarness.Click("btnCustom");
		Assert.Null(GameObject.Find("screenSocialProgress"));

		// A second boot from the same data shows no prompt, so it appears only once.
		GameHarness.BootToMenu(GameHarness.dataPath);
		Assert.Null(GameObject.Find("screenSocialProgress"));
	}

	// J37
	[Fact]
	public void AchievementsCountAndSaveAndStopInKidMode() {
		GameHarness.BootToMenu();
		GameHarness.Click("btnProfile");
		// Opening the profile alone marks the profile flag in AchievementsData1.
		Assert.Contains("\"profile\":true", GameHarness.Saved("Achievements/AchievementsData1.json"));

		// A single Medicine use finishes achievement 13, reports SecondWind at 100, and records
		// Medicine among the items in achievement 14.
		Game.TriggerPlayerUseConsumableItem("Medicine");
		Assert.Contains("\"isDone\":true", GameHarness.Saved("Achievements/AchievementsData13.json"));
		Assert.Contains("progress SecondWind 100", GameCenter.reports);
		Assert.Contains("\"Medicine\":true", GameHarness.Saved("Achievements/AchievementsData14.json"));

		// In kid mode the use of an item is not recorded, so Armor stays false.
		GameManager.ActivateKidMode();
		Game.TriggerPlayerUseConsumableItem("Armor");
		Assert.Contains("\"Armor\":false", GameHarness.Saved("Achievements/AchievementsData14.json"));

		// each consumable used once finishes Tester
		GameManager.DisactivateKidMode();
		// Medicine is already counted and Armor counts this time outside kid mode. That leaves
		// FlavorEnhancer as the only missing item, so Tester is reported only after it.
		foreach (string item in new[] { "DoublePepper", "HalfRocket", "MedicineChest", "LightingConductor", "Armor" }) {
			Game.TriggerPlayerUseConsumableItem(item);
		}
		Assert.DoesNotContain("progress Tester 100", GameCenter.reports);
		Game.TriggerPlayerUseConsumableItem("FlavorEnhancer");
		Assert.Contains("progress Tester 100", GameCenter.reports);

		// Albatross is won over the sea, not by any finished game
		Game.TriggerPlayerCompleteGame();
		Assert.DoesNotContain("progress Albatross 100", GameCenter.reports);
		Game.TriggerPlayerCompletePhase(Phase.UIPhaseType.Sea);
		Assert.Contains("progress Albatross 100", GameCenter.reports);
	}

	// J37, real runs: what a game over leaves unfinished is saved and reported, and the next start counts on from it
	[Fact]
	public void AchievementProgressIsSavedAndReportedAtEachGameOver() {
		GameHarness.BootToMenu();
		// a table full of better scores: the run ends on the results, whose main-menu button leads back
		GameHarness.SaveBetterScores();
		GameHarness.BootToMenu(GameHarness.dataPath);
		PlayRun();
		// StartsWith is used because the report line may carry more text after the count.
		Assert.Contains(GameCenter.reports, report => report.StartsWith("progress Persistent 10"));
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnMainmenu") != null, 30f));
		GameHarness.Click("btnMainmenu");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnPlay") != null, 10f));
		PlayRun();
		Assert.Contains(GameCenter.reports, report => report.StartsWith("progress Persistent 20"));
		// Rebooting between the second and third runs shows the count is loaded from the save and
		// not just kept in memory.
		GameHarness.BootToMenu(GameHarness.dataPath);
		PlayRun();
		Assert.Contains(GameCenter.reports, report => report.StartsWith("progress Persistent 30"));
		Assert.Contains("\"currentCount\":3", GameHarness.Saved("Achievements/AchievementsData3.json"));
	}

	// a real run from the menu's play button; `during` acts while it goes on, then it runs until the game over
	static float PlayRun(System.Action during = null) {
		// The attempt count is read before the run, because a rise in it is how Play detects the
		// game over.
		int attempts = GameManager.statistics.attempts;
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => Game.player != null && GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame, 30f), "the run did not start");
		// past the first run's tutorial tip, and its mascot animation, which takes the mission tip's place
		if (GameHarness.RunUntil(() => GameObject.Find("btnResume") != null, 5f)) {
			GameHarness.Click("btnResume");
		}
		// The 150 frames let the run get going before `during` fires its events.
		Host.RunFrames(150);
		if (during != null) {
			during();
		}
		// The budget of 18000 frames bounds the run, and the test fails if no game over happens
		// within it.
		Assert.True(Play(() => GameManager.statistics.attempts > attempts, 18000), "the run did not end");
		return Game.player.distanceTraveled;
	}

	// frames of a run until done: tips that pause it are closed as the player would
	static bool Play(System.Func<bool> done, int frames) {
		// done is checked before each frame, so a run that is already over steps no frames.
		for (int i = 0; i < frames && !done(); i++) {
			// Tips pause the run, and without this click the loop would use up its frames without
			// any progress.
			if (GameObject.Find("btnResume") != null) {
				GameHarness.Click("btnResume");
			}
			Host.Frame();
		}
		// This returns false when the frame budget runs out before done holds.
		return done();
	}

	// what a run fires when the player flies 1000 m and repairs the vehicle: the first mission of the three current groups
	static void DoThreeMissions() {
		Game.TriggerPlayerFly();
		Game.TriggerPlayerChangeTravelDistance(1000f);
		Game.TriggerPlayerRepairVehicle();
	}

	static string[] Rows(string screen) {
		Transform table = GameHarness.Find(screen).transform.Find("table");
		// Returns the desc label text of each row in child order, so the result can be compared
		// with an ordered array.
		return Enumerable.Range(0, table.childCount).Select(i => table.GetChild(i).Find("desc").GetComponent<UILabel>().text).ToArray();
	}

	// J28, a real run
	[Fact]
	public void MissionDoneInARunShowsItsTipAndIsSavedAtTheGameOver() {
		GameHarness.BootToMenu();
		PlayRun(() => {
			Game.TriggerPlayerRide();
			// The two steps add up to 1000 m, which finishes "Travel 1000 m" and shows its tip.
			Game.TriggerPlayerChangeTravelDistance(600f);
			Game.TriggerPlayerChangeTravelDistance(400f);
			Host.RunFrames(30);
			MissionTip tip = (MissionTip)Object.FindObjectOfType(typeof(MissionTip));
			Assert.Equal("Travel 1000 m", tip.label.GetComponent<UILabel>().text);
			// No group file exists yet, because missions are saved only at the game over.
			Assert.False(File.Exists(MissionManager.GetFilePath(0)));
			// the next mission done shows its own tip, and once the tips are gone a phase shows the progress bar
			Assert.True(Play(() => !tip.isShowing, 150));
			Game.TriggerPlayerRepairVehicle();
			Host.RunFrames(30);
			Assert.Equal("Repair your vehicle in flight", tip.label.GetComponent<UILabel>().text);
			Assert.True(Play(() => !tip.isShowing, 150));
			Game.TriggerPlayerCompletePhase(Phase.UIPhaseType.Tropic);
			Assert.NotNull(GameObject.Find("UI Root/Camera/Panel/PlayGameScreen/progress"));
		});
		JsonData group = JsonMapper.ToObject(GameHarness.Saved("Missions/MissionGroup0.json"));
		// The first mission of group 0 is done, so the index moves on to 1.
		Assert.Equal(1, (int)group["currentMissionIndex"]);
		Assert.True((bool)group["missionsData"][0]["isDone"]);
		Assert.True((bool)JsonMapper.ToObject(GameHarness.Saved("Missions/MissionGroup1.json"))["missionsData"][0]["isDone"]);
		// Group 2's first mission was never fired, so it stays unfinished.
		Assert.False((bool)JsonMapper.ToObject(GameHarness.Saved("Missions/MissionGroup2.json"))["missionsData"][0]["isDone"]);
	}

	// J28, a real run on wheels: a ground obstacle met while riding fails "Ride 500 m without hitting an obstacle"
	[Fact]
	public void RidingIntoAnObstacleFailsTheRideMission() {
		GameHarness.BootToMenu();
		// With group 2's first mission done, the current one is the ride mission checked below.
		SaveMissions(2, 1);
		GameHarness.BootToMenu(GameHarness.dataPath);
		// This sets isEquip on the gyro's part at index 3 before the run starts.
		GameManager.gadgetryStorage.gyro.parts[3].isEquip = true;
		PlayRun(() => {
			MissionGroup.Mission ride = GameManager.missionManager.GetCurrentMissions().Single(m => m.type == MissionGroup.Mission.MissionType.GroundObstacle);
			// The ride has to count past 100 within 1800 frames, or the test fails.
			Assert.True(Play(() => ride.currentCount > 100f, 1800), "no ride was counted");
			// This passes when meeting the ground stone drops the ride count back below 100.
			InRunTests.Meet("Tropic/ob_ground_stone", () => ride.currentCount < 100f);
		});
	}

	// J29, a real run
	[Fact]
	public void EndOfRunCountsTheStarsIntoTheRankThenListsTheNewMissions() {
		GameHarness.BootToMenu();
		PlayRun(DoThreeMissions);
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("RankWindow") != null, 10f));
		Assert.Equal("Dreamer", GameHarness.Label("UI Root/Camera/Panel/RankWindow/name"));
		Assert.Equal("Travel 1000 m", GameHarness.Label("UI Root/Camera/Panel/MissionComplete/desc"));
		// three 1-star missions fill the 3 stars of the first rank, and the next one shows
		Assert.True(GameHarness.RunUntil(() => GameHarness.Label("UI Root/Camera/Panel/RankWindow/name") == "Tinkerer", 30f));
		Assert.Equal(1, GameManager.missionManager.GetCurrentRank().index);
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("CurrentMissions") != null && Rows("CurrentMissions").Length == 3, 30f));
		Assert.Equal(new[] { "Collect 50 thoughts in one run", "Stay in the air for 10 seconds", "Ride 500 m without hitting an obstacle" }, Rows("CurrentMissions"));
		// Continue is clicked only after its UIButtonMessage becomes enabled.
		Assert.True(GameHarness.RunUntil(() => GameHarness.Find("UI Root/Camera/Panel/CurrentMissions/btnContinue").GetComponent<UIButtonMessage>().enabled, 10f));
		GameHarness.Click("btnContinue");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("NewHighScores") != null, 10f));
	}

	// J29, a real run
	[Fact]
	public void SkippingTheStarCountGoesStraightToTheScoreEntry() {
		GameHarness.BootToMenu();
		PlayRun(DoThreeMissions);
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("RankWindow") != null, 10f));
		// The first click opens the skip window, whose skipBtn becomes clickable only when its
		// collider is enabled.
		GameHarness.Click("SkipCalculationMission");
		Assert.True(GameHarness.RunUntil(() => GameHarness.Find("UI Root/Camera/Panel/SkipCalculationMission/skipBtn").GetComponent<BoxCollider>().enabled, 5f));
		GameHarness.Click("UI Root/Camera/Panel/SkipCalculationMission/skipBtn");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("NewHighScores") != null, 10f));
		Assert.Null(GameObject.Find("MissionComplete"));
		Assert.Null(GameObject.Find("SkipCalculationMission"));
		// the stars still count
		Assert.Equal(1, GameManager.missionManager.GetCurrentRank().index);
	}

	// J31, a real run
	[Fact]
	public void HighScoreNameIsCheckedThenTheScoreIsSavedInTheTable() {
		GameHarness.BootToMenu();
		PlayRun();
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("NewHighScores") != null, 30f));
		Assert.Equal("New high score!", GameHarness.Label("UI Root/Camera/Panel/NewHighScores/title"));
		Assert.Equal("Player 1", GameHarness.Label("UI Root/Camera/Panel/NewHighScores/name"));
		UILabel name = GameHarness.Find("UI Root/Camera/Panel/NewHighScores/name").GetComponent<UILabel>();
		// An empty name and a 13-character name are both refused: no scores file is written and
		// the entry window stays open.
		foreach (string refused in new[] { "", "Thirteen char" }) {
			name.text = refused;
			GameHarness.Click("btnSubmit");
			Assert.False(File.Exists(ScoresManager.GetFilePath()));
			Assert.NotNull(GameObject.Find("NewHighScores"));
		}
		// Twelve characters is accepted.
		name.text = "Twelve chars";
		GameHarness.Click("btnSubmit");
		int score = GameManager.scoresManager.overalPlayerScore;
		Assert.True(score > 0);
		// The table holds a single entry with the run's total score.
		Assert.Equal("{\"table\":[{\"name\":\"Twelve chars\",\"count\":" + score + "}]}", GameHarness.Saved("ScoresData/ScoresData.json"));
		Assert.Equal("Twelve chars", PlayerPrefs.GetString("userNameString"));
		Assert.Contains("score BestScores " + score, GameCenter.reports);
		Assert.Equal("Twelve chars", GameHarness.Find("HighScoresTable").transform.Find("table/item0/name").GetComponent<UILabel>().text);
	}

	// J32, a real run
	[Fact]
	public void ResultsShowWhatTheRunScored() {
		GameHarness.BootToMenu();
		// a table already full of better scores: the run goes straight to the results
		GameHarness.SaveBetterScores();
		GameHarness.BootToMenu(GameHarness.dataPath);
		// the phases in their given order; the thoughts of the run are those it takes and 7 more
		((GameManager)Object.FindObjectOfType(typeof(GameManager))).notRandom = true;
		int ideas = 0;
		// Only thoughts from ThoughtObject are added up, which includes the 7 fired during the
		// run, so the sum matches the ideas label.
		Game.PlayerChangeThought += (source, value) => ideas += source == Game.ChangeThoughtSource.ThoughtObject ? value : 0;
		float distance = PlayRun(() => Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, 7));
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("ResultsGameWindow") != null, 30f));
		ScoresManager scores = GameManager.scoresManager;
		Assert.Equal(ideas.ToString(), GameHarness.Label("UI Root/Camera/Panel/ResultsGameWindow/ideas"));
		Assert.Equal(((int)distance).ToString(), GameHarness.Label("UI Root/Camera/Panel/ResultsGameWindow/distance"));
		Assert.Equal(scores.speedScore.ToString(), GameHarness.Label("UI Root/Camera/Panel/ResultsGameWindow/stages"));
		Assert.Equal(scores.overalPlayerScore.ToString(), GameHarness.Label("UI Root/Camera/Panel/ResultsGameWindow/total"));
		// The total is at least the distance plus the speed score.
		Assert.True(scores.overalPlayerScore >= (int)distance + scores.speedScore);
		Assert.NotNull(GameObject.Find("UI Root/Camera/Panel/ResultsGameWindow/btnAgain"));
		Assert.Null(GameObject.Find("UI Root/Camera/Panel/ResultsGameWindow/btnContinue"));
	}

	// J33, a real run
	[Fact]
	public void RateDialogAfterTheThirdGameAsksAgainADayLater() {
		GameHarness.BootToMenu();
		// Starting the counter at 2 makes this run the third game.
		PlayerPrefs.SetInt("rateAppGames", 2);
		PlayRun();
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("NewHighScores") != null, 30f));
		GameHarness.Click("btnSubmit");
		GameHarness.Click("UI Root/Camera/Panel/HighScoresTable/btnClose");
		// Later resets the game counter and sets the next prompt one day ahead (86400 seconds),
		// allowing ten seconds for the time taken.
		GameHarness.Click("btnLater");
		Assert.Equal(0, PlayerPrefs.GetInt("rateAppGames"));
		Assert.InRange(PlayerPrefs.GetInt("rateAppNextTime") - RateAppManager.GetUnixTime(), 86390, 86400);
		// Later does not set the never flag.
		Assert.Equal(0, PlayerPrefs.GetInt("rateAppNever"));
		Assert.Null(GameObject.Find("screenRateDialog"));
	}
}
