/*
 * Exercises menus, movies and overlays outside the core flight. Each test boots the game or starts
 * a run through GameHarness, drives the UI by clicks or direct OnClick messages, and checks scene
 * objects by name, localized labels, saved JSON and the menu's thought counter. OpenedMenus
 * subscribes to Game.PlayerOpenMenu and returns the list that it fills. A test must therefore call
 * it before the action whose menu it records.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J38 movies, J39 comic, J40 guide, J41 credits, J42 tutorial tips, J43 menu scenery, J44 debug aids
public class ScreenTests : GameTest
{
	static List<string> OpenedMenus() {
		var opened = new List<string>();
		// The handler is never removed, so the list keeps growing for the rest of the test.
		Game.PlayerOpenMenu += name => opened.Add(name);
		return opened;
	}

	[Fact]
	public void FirstPlayShowsTheIntroMovieWhichATapLetsSkipAndThenTheRunStarts() {
		GameHarness.BootToMenu();
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("videoPlayer") != null, 5f));
		Assert.Contains(Host.log, line => line.Contains("play intro_after_menu.mp4"));
		Assert.False(GameOverManager.isGameStarted);
		// The skip collider is fetched before the video is tapped, because it becomes enabled only
		// after that tap.
		BoxCollider skip = GameHarness.Find("skipBtn").GetComponent<BoxCollider>();
		GameHarness.Click("videoPlayer");
		Assert.True(GameHarness.RunUntil(() => skip.enabled, 2f));
		GameHarness.Click("skipBtn");
		Assert.True(GameOverManager.isGameStarted);
		Assert.Null(GameObject.Find("videoPlayer"));
	}

	[Fact]
	public void ComicPagesWaitForATapAndTheLastSendsTheFinishMessage() {
		GameHarness.BootToMenu();
		List<string> opened = OpenedMenus();
		GameObject prefab = (GameObject)Resources.Load("Prefabs/UI/comixPlayer");
		ComixPlayer comix = ComixPlayer.InstantiateGameObject(prefab, UIManager.screensParent, "comixPlayer").GetComponent<ComixPlayer>();
		// With finishTarget set, the last page sends its finish message to screenGameOver, which
		// the recorder sees as the gameOver menu.
		comix.finishTarget = GameHarness.Find("screenGameOver");
		comix.PlayComix(true);
		var pages = new List<bool>();
		for (int i = 0; i < 2; i++) {
			Host.RunFrames(30);
			ComixScreen page = GameHarness.Find("CurrentComix").GetComponent<ComixScreen>();
			pages.Add(page.isLastComix);
			page.bg.gameObject.SendMessage("OnClick");
			// The list is still empty right after the last tap, so the finish message arrives only
			// during the 20 frames that follow.
			Assert.Empty(opened);
			Host.RunFrames(20);
		}
		Assert.Equal(new[] { false, true }, pages);
		// A destroyed Unity object compares equal to null through Unity's overloaded ==, so this
		// shows that the comic player removed itself.
		Assert.True(comix == null);
		Assert.Null(GameObject.Find("CurrentComix"));
		Assert.Equal(new[] { "gameOver" }, opened);
	}

	const string Cloud = "UI Root/Camera/Panel/GuideScreen/dog/cloud";

	[Fact]
	public void GuidePagesThroughItsPicturesWithATipForEachButTheLast() {
		GameHarness.BootToMenu();
		List<string> opened = OpenedMenus();
		GameHarness.Click("btnOpenClose");
		GameHarness.Click("btnHelp");
		GameObject guide = GameHarness.Find("GuideScreen");
		UITexture picture = guide.transform.Find("picture").GetComponent<UITexture>();
		Assert.True(GameHarness.RunUntil(() => GameObject.Find(Cloud) != null, 5f));
		Assert.Equal(new[] { "guide" }, opened);
		Assert.Equal("guide0", picture.material.name);
		Assert.Equal(Localization.instance.Get("guide0"), GameHarness.Label(Cloud + "/lbl"));
		GameHarness.Click("btnNext");
		Assert.Equal("guide1", picture.material.name);
		Assert.Equal(Localization.instance.Get("guide1"), GameHarness.Label(Cloud + "/lbl"));
		// Going back twice from guide1 wraps past guide0 to guide3, the last picture, which shows
		// no cloud tip.
		GameHarness.Click("btnPrev");
		GameHarness.Click("btnPrev");
		Assert.Equal("guide3", picture.material.name);
		Assert.Null(GameObject.Find(Cloud));
		Assert.Null(GameObject.Find("btnPlay"));
		GameHarness.Click("btnClose");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("GuideScreen") == null, 5f));
		// btnPlay, which is absent while the guide is open, is looked up again once the guide has
		// closed.
		GameHarness.Find("btnPlay");
	}

	[Fact]
	public void CreditsSpringInAndEscapeClosesThem() {
		GameHarness.BootToMenu();
		List<string> opened = OpenedMenus();
		GameHarness.Click("btnOpenClose");
		GameHarness.Click("btnCredits");
		Host.RunFrames(30);
		Assert.Equal(new[] { "credits" }, opened);
		// After 30 frames the credits have sprung into place at local z -51 with the tint shown
		// behind them.
		Assert.Equal(new Vector3(0, 0, -51), GameHarness.Find("CreditsScreen").transform.localPosition);
		Assert.True(GameHarness.Find("tint").GetComponent<UISlicedSprite>().enabled);
		Input.PressKey(KeyCode.Escape);
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("CreditsScreen") == null, 5f));
		Assert.False(GameHarness.Find("tint").GetComponent<UISlicedSprite>().enabled);
		GameHarness.Find("btnPlay");
	}

	static void DismissTip(string key) {
		// A tip first freezes time, and the distance check then confirms that the player did not
		// move while the tip was shown.
		Assert.True(GameHarness.RunUntil(() => Time.timeScale == 0f, 5f));
		Assert.Equal(Localization.instance.Get(key), GameHarness.Label("UI Root/Camera/Panel/PlayGameScreen/helpTip/text"));
		float distance = Game.player.distanceTraveled;
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnResume") != null, 2f));
		Assert.Equal(distance, Game.player.distanceTraveled);
		GameHarness.Click("btnResume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("helpTip"));
	}

	[Fact]
	public void TipsDuringARunFreezeTheGameUntilResumeAndTheirCountsAreSaved() {
		GameHarness.StartRun();
		DismissTip("ttrlStart");
		GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Fruit);
		DismissTip("ttrlFruit");
		// The saved tutorial data holds a shown count for each tip type, and only the start of
		// that object is matched.
		Assert.Contains("{\"Start\":1,\"Fruit\":1,\"Gadgetry\":0", GameHarness.Saved("Tutorial", "TutorialData.json"));
	}

	[Fact]
	public void TappingAFlyingSceneryBirdGivesAThoughtThatIsSaved() {
		GameHarness.BootToMenu();
		FlyObstacle bird = null;
		// The assignment inside the lambda keeps the found bird for use after the wait.
		Assert.True(GameHarness.RunUntil(() => (bird = (FlyObstacle)Object.FindObjectOfType(typeof(FlyObstacle))) != null, 10f));
		bird.gameObject.SendMessage("OnClick");
		// The bird is tapped twice but the count must rise by only one, so a bird gives its
		// thought only once.
		bird.gameObject.SendMessage("OnClick");
		Assert.Equal(1, GameManager.userData.thoughts);
		Assert.Contains("\"thoughts\":1", GameHarness.Saved("UserData", "UserData.json"));
		Assert.Equal("1", ((GameOverManager)Object.FindObjectOfType(typeof(GameOverManager))).cashIdea.text);
	}

	// the obstacle that ended the last run, flying or standing on the menu: a tap gives ten thoughts
	static void TapTheLastObstacleOnTheMenu(string prefab) {
		GameObject template = (GameObject)Resources.Load("Prefabs/Levels/" + prefab);
		Entity shown = null;
		// An obstacle on the menu is matched by its prefab reference and by its parent being
		// MenuBackground.
		Assert.True(GameHarness.RunUntil(() => (shown = System.Array.Find((Entity[])Object.FindObjectsOfType(typeof(Entity)), e => e.Prefab == template && e.transform.parent.name == "MenuBackground")) != null, 30f), "no " + prefab + " on the menu");
		int thoughts = GameManager.userData.thoughts;
		shown.gameObject.SendMessage("OnClick");
		Assert.Equal(thoughts + 10, GameManager.userData.thoughts);
		Assert.Contains("\"thoughts\":" + (thoughts + 10), GameHarness.Saved("UserData", "UserData.json"));
	}

	[Fact]
	public void ARunThatEndsOnABeastOrABirdShowsItOnTheMenuForTenThoughtsATap() {
		GameHarness.BootToMenu();
		// a table full of better scores: each run ends on the results, whose button plays again
		GameHarness.SaveBetterScores();
		GameHarness.BootToMenu(GameHarness.dataPath);
		GameHarness.Click("btnPlay");
		foreach (string obstacle in new[] { "Tropic/ob_beast_penguin", "Tropic/ob_fly_parrot" }) {
			float dy = obstacle.Contains("beast") ? -1.5f : 0f;
			Assert.True(GameHarness.RunUntil(() => Game.player != null && GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame && Time.timeScale == 1f, 30f), "the run did not start");
			bool hit = false;
			// One handler is attached to both collision events, so a hit on either a ground or a
			// flying obstacle sets the flag.
			System.Action<BaseObstacle> onHit = o => hit = true;
			Game.PlayerGroundObstacleCollision += onHit;
			Game.PlayerFlyObstacleCollision += onHit;
			// up to speed, where a hit is a roll and not a sure smash
			Assert.True(InRunTests.Fly(() => Game.player.horizontalVelocity > Game.player.vehicle.param.minVelocity, 10f));
			InRunTests.Meet(obstacle, () => hit, 1f, dy);
			InRunTests.Place("Sea/killer_beast", 1f, -2f);
			InRunTests.Step();
			TapTheLastObstacleOnTheMenu(obstacle);
			Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnAgain") != null, 30f));
			GameHarness.Click("btnAgain");
		}
	}

	[Fact]
	public void TheHudShowsTheFrameRateAndThePlayerDuringARun() {
		GameHarness.StartRun();
		// _setHUD is non-public, so it is invoked through reflection on the Game instance.
		typeof(Game).GetMethod("_setHUD", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game.instance, null);
		Host.RunFrames(30);
		Assert.Equal("30 fps", GameHarness.Find("HUD FPS").guiText.text);
		Assert.Contains("Distance:               " + Game.player.distanceTraveled.ToString("0"), GameHarness.Find("PlayerInfo").guiText.text);
	}
}
