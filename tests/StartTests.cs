/*
 * Checks start-up and saving by booting the game several times within one test, each boot waiting
 * until loaded level 1. The cases are a boot with the intro movie, a boot without it, a boot whose
 * logos are skipped by a click, and a second start that reads back the thoughts the first one
 * saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J1 boot and J2 game services
public class StartTests : GameTest
{
	static GameOverManager Menu() {
		return (GameOverManager)Object.FindObjectOfType(typeof(GameOverManager));
	}

	[Fact]
	public void BootPlaysLogosWhichAClickSkipsAndTheIntroMovieWhenItIsOnThenShowsTheMenuWithTheThoughts() {
		GameHarness.Boot(showIntroMovie: true);
		Assert.True(GameHarness.RunUntil(() => Application.loadedLevel == 1, 30f));
		Assert.Contains(Host.log, line => line.Contains("intro_before_menu"));
		Host.RunFrames(5);
		Assert.Equal("0", Menu().cashIdea.text);

		GameHarness.Boot();
		Assert.True(GameHarness.RunUntil(() => Application.loadedLevel == 1, 30f));
		Assert.DoesNotContain(Host.log, line => line.Contains("intro_before_menu"));
		// The time an unclicked boot takes to reach level 1 serves as the baseline, and the
		// clicked boot must arrive more than a second sooner.
		float unclicked = Time.time;

		GameHarness.Boot();
		Host.RunFrames(3);
		GameHarness.Click("logo");
		Assert.Null(GameObject.Find("logo"));
		GameHarness.Find("loading");
		Assert.True(GameHarness.RunUntil(() => Application.loadedLevel == 1, 30f));
		Assert.True(Time.time < unclicked - 1f, Time.time + " vs " + unclicked);
	}

	[Fact]
	public void ServicesLoadAndASecondStartReadsBackWhatTheFirstSaved() {
		GameHarness.BootToMenu();
		Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, 250);
		Assert.True(File.Exists(Path.Combine(GameHarness.dataPath, "UserData", "UserData.json")));

		// Rebooting on the same data path makes the second start read the UserData file that the
		// first start wrote.
		GameHarness.BootToMenu(GameHarness.dataPath);
		Assert.Equal(250, GameManager.userData.thoughts);
		Assert.Equal("250", Menu().cashIdea.text);
	}
}
