/*
 * Drives runs through GameHarness and Host the way a player would, with clicks on named buttons,
 * simulated touches and frame stepping. It then asserts on the static state of Game, GameManager
 * and GameOverManager and on saved JSON files. Each test starts its own run, most of them through
 * StartRun. Play wraps RunUntil so that tutorial tips which freeze time are tapped away while the
 * test waits for its condition. Tests that need exact frame counts call Host.RunFrames directly
 * instead.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J3 start a run, J4 terrain, J5 flying by touch, J6 ground contact, J16 game over, J19 pause, J20 quit
public class RunTests : GameTest
{
	// Play from the menu; the first run opens with the start tip, which stops the game until its button is tapped
	internal static void StartRun() {
		GameHarness.StartRun();
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnResume") != null, 5f), "no start tip");
		GameHarness.Click("btnResume");
	}

	// runs frames as a player: a tutorial tip that stops the game is tapped away
	static bool Play(System.Func<bool> done, float maxSeconds) {
		return GameHarness.RunUntil(() => {
			// A frozen timeScale together with a visible btnResume marks a stopping tip, and
			// OnClick is sent straight to the button.
			if (Time.timeScale == 0 && GameObject.Find("btnResume") != null) {
				GameObject.Find("btnResume").SendMessage("OnClick");
			}
			return done();
		}, maxSeconds);
	}

	/// <summary>
	/// Holds one Began touch for the given number of frames, then clears the touches and runs two
	/// more frames so the release is processed before the caller checks anything.
	/// </summary>
	static void Tap(int frames = 2) {
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
		Host.RunFrames(frames);
		Input.SetTouches();
		Host.RunFrames(2);
	}

	static Vector3 GroundAt(float x) {
		Vector3 position = new Vector3(), normal = new Vector3();
		PhaseGenerated phase;
		StageGenerated stage;
		Assert.NotNull(Game.instance.GetGroundPositionAndNormalAt(x, ref position, ref normal, out phase, out stage));
		return position;
	}

	static PlayGameScreen Screen() {
		return (PlayGameScreen)Object.FindObjectOfType(typeof(PlayGameScreen));
	}

	[Fact]
	public void PlayStartsARunWithTheGyroAFullEnergyBarAndGroundUnderIt() {
		StartRun();
		Assert.Equal(GameManager.UIScreenType.ScreenPlayGame, GameManager.currentScreen);
		Assert.True(GameOverManager.isGameStarted);
		Assert.Equal(Player.VehicleType.Gyro, Game.player.vehicleType);
		Assert.Equal(100f, Game.player.energy);
		UISlider bar = Screen().energyBars[0];
		Assert.True(bar.gameObject.active);
		Assert.Equal(1f, bar.sliderValue);
		Assert.Equal(-9.81f, Physics.gravity.y, 2);
		Assert.NotEmpty(Game.instance.PhasesGenerated);
		// At the start of a run the ground directly under the player must lie below it.
		Assert.True(GroundAt(Game.player.transform.position.x).y < Game.player.transform.position.y);
		Assert.True(Play(() => Game.player.distanceTraveled > 20f, 5f));
	}

	[Fact]
	public void TerrainStreamsAheadOfTheCameraAndPiecesBehindItArePooled() {
		StartRun();
		Ground first = Game.player.ground;
		float firstEnd = first.EndPoint.x;
		// Each pass taps once and then plays for up to a second, which keeps the gyro aloft until
		// it has passed x = 250.
		while (Game.player.transform.position.x < 250f) {
			Tap();
			Play(() => false, 1f);
		}
		Assert.True(Game.cameraTransform.position.x > firstEnd + 100f);
		// The first ground piece must either be deactivated or have been reused further on, with
		// its end moved past where it first ended.
		Assert.True(!first.gameObject.active || first.EndPoint.x > firstEnd);
		// Only active pieces that have a collider count as live terrain.
		Ground[] pieces = ((Ground[])Object.FindObjectsOfType(typeof(Ground))).Where(g => g.gameObject.active && g.collider != null).ToArray();
		Assert.All(pieces, g => Assert.False(g.IsOutOfScreen));
		// At least one piece must reach the right edge of the screen, so that ground is already
		// built ahead of the view.
		Assert.Contains(pieces, g => g.ScreenMax.x >= UnityEngine.Screen.width);
		float x = Game.player.transform.position.x;
		Assert.True(GroundAt(x + 30f).x > x);
	}

	[Fact]
	public void TapsLiftTheGyroAndCostEnergyThatRegeneratesAndTheCameraFollows() {
		StartRun();
		Player player = Game.player;
		// The test waits until the gyro is falling faster than 5, so a tap's lift shows as the
		// vertical velocity turning positive.
		Assert.True(Play(() => player.verticalVelocity < -5f, 10f));
		float energy = player.energy, camera = Game.cameraTransform.position.x;
		Tap(6);
		Assert.True(player.verticalVelocity > 0f);
		// A six-frame touch may be charged once or twice, so the energy drop must lie between one
		// and two times tapEnergy.
		Assert.InRange(energy - player.energy, player.vehicle.param.tapEnergy, 2 * player.vehicle.param.tapEnergy);
		energy = player.energy;
		Host.RunFrames(30);
		Assert.True(player.energy > energy);
		Assert.Equal(player.energyCoef, Screen().energyBars[0].sliderValue);
		Assert.True(Game.cameraTransform.position.x > camera + 10f);
	}

	[Fact]
	public void WheelsRideTheGroundAndALostChassisMeansTumbleThenTheDocFalls() {
		GameHarness.BootToMenu();
		GameManager.gadgetryStorage.gyro.parts[3].isEquip = true;
		// the phases in their given order: the run opens on the ground of the tropics
		((GameManager)Object.FindObjectOfType(typeof(GameManager))).notRandom = true;
		int rides = 0;
		// The handler is attached before btnPlay is clicked, so rides are counted from the first
		// frame of the run.
		Game.PlayerRide += () => rides++;
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => Game.player != null, 30f));
		Player player = Game.player;
		Assert.True(Play(() => player.onGround, 20f));
		Assert.True(rides > 0);
		// While the vehicle rides the ground, its chassis must be the wheel chassis.
		Assert.Equal(player.vehicle.chassisWheel, player.vehicle.chassis);
		InRunTests.Meet("Tropic/ob_ground_stone", () => player.tumbling);
		Assert.True(Play(() => player.vehicleType == Player.VehicleType.None, 20f));
		Assert.True(player.dying);
	}

	[Fact]
	public void WhenEnergyRunsOutTheDocLandsAndTheRunIsBankedAndScored() {
		StartRun();
		Player player = Game.player;
		// The loop stops once energy reaches zero, and 300 taps bound it if energy never runs out.
		for (int i = 0; i < 300 && player.energy > 0; i++) {
			Tap();
			Play(() => true, 0f);
		}
		Assert.True(player.dying);
		Assert.True(Play(() => Game.player == null && GameObject.Find("NewHighScores") != null, 30f));
		Assert.Equal(GameManager.UIScreenType.ScreenStartGame, GameManager.currentScreen);
		// The run's banked results are checked as text fragments of the saved JSON, not by parsing
		// it.
		string user = File.ReadAllText(Path.Combine(GameHarness.dataPath, "UserData", "UserData.json"));
		Assert.Contains("\"thoughts\":600", user);
		Assert.Contains("\"numberOfDeaths\":1", user);
		Assert.True(GameManager.scoresManager.overalPlayerScore > 0);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRetryAndTheBackKeyFollowIt() {
		StartRun();
		Host.RunFrames(15);
		GameHarness.Click("btnPause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameManager.UIScreenType.ScreenPause, GameManager.currentScreen);
		GameObject pause = GameHarness.Find("PauseScreen");
		Assert.True(pause.GetComponent<PauseScreen>().isShowPauseScreen);
		Assert.NotEmpty(GameManager.missionManager.GetCurrentMissions());
		Assert.Equal(GameManager.missionManager.GetCurrentMissions().Length, pause.transform.FindChild("table").childCount);
		float x = Game.player.transform.position.x;
		Host.RunFrames(30);
		// After 30 frames in pause the player has not moved, which shows that the pause froze the
		// simulation.
		Assert.Equal(x, Game.player.transform.position.x);
		GameHarness.Click("btnRezume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.UIScreenType.ScreenPlayGame, GameManager.currentScreen);
		Host.RunFrames(15);
		Assert.True(Game.player.transform.position.x > x);

		// Escape first opens the pause screen, and a second press after 15 frames resumes the game
		// to timeScale 1.
		Input.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.Equal(GameManager.UIScreenType.ScreenPause, GameManager.currentScreen);
		Host.RunFrames(15);
		Input.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.Equal(1f, Time.timeScale);

		// Pausing through Host also drops timeScale to 0, and Retry must then bring it back to 1
		// with a new Player at full energy.
		Host.SetPause(true);
		Assert.Equal(0f, Time.timeScale);
		Player first = Game.player;
		GameHarness.Click("btnRetry");
		// Comparing against the first Player reference proves that a fresh player was spawned
		// rather than the old one resumed.
		Assert.True(GameHarness.RunUntil(() => Game.player != null && Game.player != first && Time.timeScale == 1f, 10f));
		Assert.Equal(GameManager.UIScreenType.ScreenPlayGame, GameManager.currentScreen);
		Assert.Equal(100f, Game.player.energy);
	}

	[Fact]
	public void QuittingARunGoesBackToTheMenuWithNothingScored() {
		StartRun();
		Host.RunFrames(30);
		GameHarness.Click("btnPause");
		GameHarness.Click("btnQuit");
		Assert.Equal("Leave the game", GameHarness.Label("UI Root/Camera/Panel/AcceptWindow/title"));
		GameHarness.Click("btnAccept");
		Assert.True(GameHarness.RunUntil(() => GameManager.currentScreen == GameManager.UIScreenType.ScreenStartGame && GameObject.Find("btnPlay") != null, 10f));
		Assert.Null(Game.player);
		Assert.False(GameOverManager.isGameStarted);
		Assert.Equal(1f, Time.timeScale);
		// Quitting writes no scores file, counts no death and leaves the menu counter at 0, so
		// nothing from the abandoned run is banked.
		Assert.False(File.Exists(Path.Combine(GameHarness.dataPath, "ScoresData", "ScoresData.json")));
		Assert.Equal(0, GameManager.userData.numberOfDeaths);
		Assert.Equal("0", ((GameOverManager)Object.FindObjectOfType(typeof(GameOverManager))).cashIdea.text);

		// the next run shows its HUD again
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => Game.player != null && Time.timeScale == 1f, 10f));
		Assert.True(Screen().energyBars[0].gameObject.active);

		GameHarness.Click("btnPause");
		GameHarness.Click("btnQuit");
		GameHarness.Click("btnAccept");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnPlay") != null, 10f));
		// Once the platform is set to Android, Escape on the menu must request the application to
		// quit.
		Host.platform = RuntimePlatform.Android;
		Host.RunFrames(15);
		Input.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.True(Host.quitRequested);
	}
}
