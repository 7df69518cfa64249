/*
 * Plays runs of the game frame by frame and checks what happens in them: fruit and thought
 * pickups, gear sets, pepper, obstacles and the run's end, the whale and geyser, cold and frozen
 * flight, bought boosts, the medicine shop, and the phase order up to the island and the outro.
 * Tests start through RunTests.StartRun, or through GameHarness.BootToMenu followed by the local
 * Play, and GameTest removes their data folders afterwards. The local Frame first clears a help
 * tip that has stopped time, then runs one frame with one touch or none. Place drops a level
 * prefab near the player, and Step runs frames until a fixed step has happened, so the placed
 * object meets him before the checks. Fly, Tap and Meet repeat frames or placements until a
 * condition holds or a budget runs out, and each test also checks GameHarness.NoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J7-J15, J17, J18: what a run holds, met through the start
public class InRunTests : GameTest
{
	/// <summary>
	/// Prefix for objects found by their full hierarchy path, as in Panel + "cash/lbl".
	/// </summary>
	const string Panel = "UI Root/Camera/Panel/";

	// one frame as a player: a tip that stops the game is tapped away first; touching or not
	static void Frame(bool touch = false) {
		// This runs at most 100 rounds, and only while time is stopped and the help tip exists. It
		// clicks the resume button when one is found; otherwise it runs a plain frame and looks
		// again. The cap keeps a tip that never offers a resume from holding the test forever.
		for (int i = 0; i < 100 && Time.timeScale == 0 && GameObject.Find(Panel + "PlayGameScreen/helpTip") != null; i++) {
			if (GameObject.Find("btnResume") != null) {
				GameHarness.Click("btnResume");
			} else {
				Host.Frame();
			}
		}
		// The touch is set for this one frame only and cleared after it, so a true argument is a
		// single tap rather than a held finger.
		Input.SetTouches(touch ? new[] { new Touch() } : null);
		Host.Frame();
		Input.SetTouches(null);
	}

	// frames until the game has made a physics step
	internal static void Step() {
		// fixedTime changes only when the game has run a fixed step, so the loop returns right
		// after the first frame that made one.
		float t = Time.fixedTime;
		while (Time.fixedTime == t) {
			Frame();
		}
	}

	// taps to keep the vehicle near a height (a tap when it sinks below it), and to break free
	internal static bool Fly(Func<bool> done, float seconds, float height = 12f) {
		// touched is forced off on the frame after a tap, so taps come at most every other frame.
		// A tap is due when the vehicle is below height and falling, or when it is tumbling or
		// frozen. With height 12, altitude 10 and vertical velocity −2 give a tap, then no tap,
		// then another tap if the same still holds.
		bool touched = false;
		for (int i = 0; i < seconds / Host.frameTime; i++) {
			Player p = Game.player;
			// With no player (the run is over) this gives false without calling done. Otherwise it
			// gives true as soon as done holds. The budget is seconds / Host.frameTime frames.
			if (p == null || done()) {
				return p != null;
			}
			touched = !touched && ((p.altitude < height && p.verticalVelocity < 0) || p.tumbling || p.frozen);
			Frame(touched);
		}
		return done();
	}

	/// <summary>
	/// Keeps the vehicle in the air for the whole time; the condition never ends it early.
	/// </summary>
	static void Fly(float seconds) {
		Fly(() => false, seconds);
	}

	// taps fast (each tap costs energy), or only while the climb slows down
	static bool Tap(Func<bool> done, float seconds, bool climb = false) {
		// A tap is made on every fourth frame (i = 0, 4, 8, …). With climb set, a due tap is
		// skipped while vertical velocity is 20 or more, so taps only renew a climb that is
		// slowing.
		for (int i = 0; i < seconds / Host.frameTime && !done(); i++) {
			Frame(i % 4 == 0 && (!climb || Game.player.verticalVelocity < 20f));
		}
		return done();
	}

	// the game's own prefab put where the player is; a pickup is in reach 3 units above him
	internal static Entity Place(string prefab, float dx = 0f, float dy = 3f) {
		// The instance goes to the play layer at the player's position plus (dx, dy, 0), so the
		// defaults put it 3 units straight above him.
		GameObject go = (GameObject)Resources.Load("Prefabs/Levels/" + prefab);
		return Game.instance.AddPrefabToPlayLayer(go, Game.player.transform.position + new Vector3(dx, dy, 0f));
	}

	// brings each pickup of a group into reach in turn, as flying along the group does
	static void TakeInTurn(Entity group) {
		// Items are handled from left to right by x. For each one, the whole group is moved so
		// that this item sits 3 units above the player, which keeps the items' spacing, and one
		// physics step must then have taken it.
		foreach (TakeObject item in group.GetComponentsInChildren<TakeObject>().OrderBy(t => t.transform.position.x)) {
			group.transform.position += Game.player.transform.position + new Vector3(0f, 3f, 0f) - item.transform.position;
			Step();
			Assert.True(item.IsTaken, item.name + " not taken");
		}
	}

	// meets obstacles of a kind, each in the player's way, until one has the effect (each hit is a roll)
	internal static int Meet(string prefab, Func<bool> effect, float dx = 2f, float dy = 0f) {
		// Places up to ten obstacles, with one physics step each, and returns how many were
		// placed. effect is checked before each placement, so a result of 1 means the first hit
		// had the effect. The default dx of 2 puts each obstacle 2 units ahead at the player's
		// height.
		int hits = 0;
		while (!effect() && hits < 10) {
			Place(prefab, dx, dy);
			Step();
			hits++;
		}
		Assert.True(effect(), prefab + " had no effect");
		return hits;
	}

	// Play on the menu, as GameHarness.StartRun does after its boot
	static void Play() {
		// Waits up to 30 seconds of frames for the play screen and a player.
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame && Game.player != null, 30f), "the run did not start");
	}

	// a run on short levels (every section once), so that the end phase comes soon
	static void StartShortRun() {
		// These are set after BootToMenu, because its boot restores the game's static state, and
		// before Play, so that the run is built with them.
		GameHarness.BootToMenu();
		LayerGenerated.MaxRepeatsOn = true;
		LayerGenerated.MaxRepeats = 1;
		Play();
	}

	[Fact]
	public void FruitGivesEnergyAndTwoOfAKindInARowGiveTheComboBonus() {
		RunTests.StartRun();
		Player p = Game.player;
		// Taps first draw energy below 38, which leaves room below the maximum for the gains
		// checked next.
		Assert.True(Tap(() => p.energy < 38f, 10f), "taps cost energy");
		Host.RunFrames(5);
		float e0 = p.energy;
		Place("Tropic/fruit_apple");
		Step();
		float e1 = p.energy;
		// One apple adds 10, within a 0.2 window.
		Assert.InRange(e1 - e0, 10f, 10.2f);
		Place("Tropic/fruit_apple");
		Step();
		float e2 = p.energy;
		// A second apple in a row adds 40 instead of 10, and its sprite shows in the fruit2 slot.
		Assert.InRange(e2 - e1, 40f, 40.2f);
		UISprite fruit = GameHarness.Find(Panel + "PlayGameScreen/fruitBonus/fruit2/fruit").GetComponent<UISprite>();
		Assert.Equal("apple", fruit.spriteName);
		Place("Tropic/fruit_banana");
		Step();
		// A banana breaks the pair: the gain is back to 10 and the combo sprite is hidden.
		Assert.InRange(p.energy - e2, 10f, 10.2f);
		Assert.False(fruit.gameObject.active);
		GameHarness.NoErrors();
	}

	[Fact]
	public void ThoughtsCountTripledWhenBoughtAndAFullClusterGivesSpeedEnergyAndBonusThoughts() {
		GameHarness.BootToMenu();
		// The purchase is marked and the triple button pressed on the menu before Play, so a
		// single thought counts 3.
		AppStore.MarkBoughtForTest("multy_idea");
		GameHarness.Click(Panel + "screenGameOver/leftBtn/btnTripleIdea");
		Host.RunFrames(5);
		Play();
		Player p = Game.player;
		Place("Tropic/thought");
		Step();
		Assert.Equal(3, GameManager.userData.currentGameThoughts);
		Assert.Equal("3", GameHarness.Label(Panel + "cash/lbl"));
		Assert.True(Tap(() => p.energy < 60f, 10f), "taps cost energy");

		TakeObjectCluster cluster = null;
		// cluster is assigned inside the condition, so after the loop it holds the first cluster
		// found more than 20 units ahead in the first stage of the first phase.
		Assert.True(Fly(() => (cluster = Game.instance.PhasesGenerated[0].StagesGenerated[0].PlayLayer.Entities.OfType<TakeObjectCluster>()
			.FirstOrDefault(c => c.transform.position.x > p.transform.position.x + 20f)) != null, 30f), "no cluster of thoughts ahead");
		Fly(0.5f);
		int n = cluster.GetComponentsInChildren<ThoughtObject>().Length, t0 = GameManager.userData.currentGameThoughts;
		float e0 = p.energy;
		TakeInTurn(cluster);
		// Each of the n thoughts counts 3, and the full cluster adds n + 5. For example, n = 6
		// gives t0 + 18 + 11.
		Assert.Equal(t0 + 3 * n + (n + 5), GameManager.userData.currentGameThoughts);
		Assert.True(p.horizontalVelocity > p.vehicle.param.maxVelocity, "the cluster gives speed: " + p.horizontalVelocity);
		// The energy gain lies between 2n + 10 and 2n + 11, for example 22 to 23 for n = 6.
		Assert.InRange(p.energy - e0, 2 * n + 10f, 2 * n + 11f);
		GameHarness.NoErrors();
	}

	[Fact]
	public void AFullSetOfSilverGearsBuildsANewVehicleAndGoldGearsTheRocket() {
		RunTests.StartRun();
		Player p = Game.player;
		Fly(1f);
		// The silver set is placed 20 units ahead and each gear is brought into reach. The gyro
		// stays until a new vehicle comes within 5 s.
		TakeInTurn(Place("Tropic/gears_silver", 20f));
		Assert.Equal(Player.VehicleType.Gyro, p.vehicleType);
		Assert.True(Fly(() => p.vehicleType != Player.VehicleType.Gyro, 5f), "no new vehicle after passing the gears");
		// The new vehicle is one of three kinds and starts faster than its own maxVelocity.
		Assert.Contains(p.vehicleType, new[] { Player.VehicleType.Airplane, Player.VehicleType.Hover, Player.VehicleType.Orni });
		Assert.True(p.horizontalVelocity > p.vehicle.param.maxVelocity);

		Fly(1f);
		TakeInTurn(Place("Tropic/gears_gold", 20f));
		Assert.True(Fly(() => p.vehicleType == Player.VehicleType.Rocket, 5f), "no rocket after passing the gold gears");
		GameHarness.NoErrors();
	}

	[Fact]
	public void PepperPushesTheSpeedOverTheMaximumAndItSlowsBackByPepperSlow() {
		RunTests.StartRun();
		Player p = Game.player;
		Fly(1f);
		float v0 = p.horizontalVelocity, max = p.vehicle.param.maxVelocity;
		Place("Tropic/pepper");
		Step();
		float v1 = p.horizontalVelocity, t1 = Time.fixedTime;
		Assert.True(v1 > max && p.vehicle.boost, "pepper speed " + v1);
		// Pepper adds pepperAddVelocity to the speed, after that speed is capped at max. For
		// example, v0 = 30, max = 25 and an add of 15 give a range of 39 to 40.
		Assert.InRange(v1, Mathf.Min(v0, max) + p.pepperAddVelocity - 1f, Mathf.Min(v0, max) + p.pepperAddVelocity);
		Fly(1f);
		// steps counts the fixed steps since the pepper. The speed must have dropped by pepperSlow
		// on each of them, to one decimal place; for example, 50 steps at 0.1 take off 5.
		float steps = (Time.fixedTime - t1) / Time.fixedDeltaTime;
		Assert.Equal(v1 - p.pepperSlow * steps, p.horizontalVelocity, 1);
		GameHarness.NoErrors();
	}

	[Fact]
	public void ObstaclesAreDestroyedOrThrowThePlayerACloudStrikesAndTheKillerBeastEndsTheRun() {
		RunTests.StartRun();
		Player p = Game.player;
		Fly(1f);
		int destroyed = 0;
		// The event raises the count for each flying obstacle the player destroys.
		Game.PlayerDestroyFlyObstacle += () => destroyed++;
		// Clouds are placed until one sets bolt. The vehicle body's clip must then be 2, and the
		// player must be tumbling.
		Meet("Tropic/ob_cloud", () => p.bolt);
		Assert.Equal(2, p.vehicle.body.clip);
		Assert.True(p.tumbling);
		Assert.True(Fly(() => !p.tumbling && !p.tumbleRecovering, 10f), "the player did not recover");
		Assert.False(p.bolt);

		int birds = Meet("Tropic/ob_fly_parrot", () => p.tumbling);
		// Every parrot met before the one that made the player tumble was destroyed, so the count
		// is birds − 1.
		Assert.Equal(birds - 1, destroyed);
		Assert.True(Fly(() => !p.tumbling && !p.tumbleRecovering, 10f), "the player did not recover");

		// Pepper comes first, so the stone and the beast, each placed 1 unit ahead and 1.5 below,
		// are hit at speed. Each hit costs 10 to 11 of horizontal speed. The stone's obstacle
		// object goes inactive, the beast stops being kinematic, and the player does not tumble.
		Place("Tropic/pepper");
		Step();
		float v = p.horizontalVelocity;
		GroundObstacle stone = Place("Tropic/ob_ground_stone", 1f, -1.5f).GetComponent<GroundObstacle>();
		Step();
		Assert.False(stone.obstacleObject.active);
		Assert.InRange(v - p.horizontalVelocity, 10f, 11f);
		v = p.horizontalVelocity;
		Entity beast = Place("Tropic/ob_beast_penguin", 1f, -1.5f);
		Step();
		Assert.False(beast.rigidbody.isKinematic);
		Assert.InRange(v - p.horizontalVelocity, 10f, 11f);
		Assert.False(p.tumbling);

		Place("Tropic/thought");
		int results = 0;
		Game.ResultScreenShow += () => results++;
		// a mission done keeps its results up while Doc comes down
		Assert.True(Fly(() => p.distanceTraveled > 1000f, 40f), "1000 m not flown");
		// A cloud makes the player tumble, the vehicle type then falls to None, and a killer beast
		// pauses the player.
		Meet("Tropic/ob_cloud", () => p.tumbling);
		Assert.True(GameHarness.RunUntil(() => p.vehicleType == Player.VehicleType.None, 10f), "the gyro was not lost");
		Place("Sea/killer_beast", 1f, -2f);
		Step();
		Assert.True(p.paused);
		// a second beast and Doc's landing come after the end: the run ends once
		Place("Sea/killer_beast", 1f, -2f);
		Assert.True(GameHarness.RunUntil(() => p.died, 10f), "Doc did not land");
		// Two more seconds pass so that a second results screen would have time to appear before
		// the count is checked.
		GameHarness.RunUntil(() => false, 2f);
		Assert.Equal(1, results);
		// The saved thought total must be the larger of 600 and the run's count.
		Assert.Equal(Mathf.Max(600, GameManager.userData.currentGameThoughts), GameManager.userData.thoughts);
		Assert.Contains("\"numberOfDeaths\":1", GameHarness.Saved("UserData/UserData.json"));
		Assert.Equal(1, GameManager.statistics.attempts);
		GameHarness.NoErrors();
	}

	[Fact]
	public void TheWhaleThrowsThePlayerUpAndTheGeyserLaunchesASkyJumpThatScores() {
		RunTests.StartRun();
		Player p = Game.player;
		Fly(1f);
		float vy = p.verticalVelocity, vx = p.horizontalVelocity;
		Place("Sea/springboard_whale", 1f, -2f);
		Step();
		// In one step the whale, placed 1 unit ahead and 2 below, must raise vertical speed by
		// more than 25 and horizontal speed by more than 5.
		Assert.True(p.verticalVelocity > vy + 25f, "whale " + vy + " -> " + p.verticalVelocity);
		Assert.True(p.horizontalVelocity > vx + 5f);

		Fly(1f);
		int score = GameManager.scoresManager.currentPlayerScore;
		Place("Tropic/geyser", 1f, -3f);
		Step();
		Assert.True(p.skyjump);
		// The geyser starts a sky jump with a vertical speed between 35 and param.geyserJump, and
		// it raises the score.
		Assert.InRange(p.verticalVelocity, 35f, p.param.geyserJump);
		Assert.True(GameManager.scoresManager.currentPlayerScore > score);
		GameHarness.NoErrors();
	}

	[Fact]
	public void AboveTheReferenceHeightTheVehicleGetsColdThenFrozenAndTapsBreakItFree() {
		RunTests.StartRun();
		Player p = Game.player;
		// Climbing taps carry the player above the reference height until he is cold and the
		// background is in space. Frozen then follows and replaces cold.
		Assert.True(Tap(() => p.cold, 20f, true), "never cold");
		Assert.True(p.refAltitude > p.refMaxAltitude);
		Assert.True(Game.backgroundManager.IsInSpace);
		Assert.True(Tap(() => p.frozen, 10f, true), "never frozen");
		Assert.False(p.cold);
		float e = p.energy;
		int taps = 0;
		// Each round is one tap followed by two plain frames, for at most ten rounds. The number
		// of taps must equal param.frozenTap; with frozenTap 3, the third tap frees the player.
		while (p.frozen && taps < 10) {
			Frame(true);
			Frame();
			Frame();
			taps++;
		}
		Assert.False(p.frozen);
		Assert.Equal(p.param.frozenTap, taps);
		// Energy has fallen by more than (taps − 1) × frozenTapEnergy; for example, 3 taps at 5
		// each give more than 10.
		Assert.True(p.energy < e - (taps - 1) * p.param.frozenTapEnergy, "taps cost energy");
		GameHarness.NoErrors();
	}

	[Fact]
	public void OwnedBoostsAreUsedAtTheStartAndTheirSavedCountsDrop() {
		GameHarness.BootToMenu();
		// 5000 thoughts arrive through the shop source, so that each shop item can be bought once.
		Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, 5000);
		foreach (BoostShopData.ShopItem item in GameManager.boostManager.boostShopData.shopItems) {
			Assert.True(item.BuyItem());
		}
		Play();
		Player p = Game.player;
		Assert.Equal(Player.VehicleType.Rocket, p.vehicleType);
		Assert.True(p.halfRocket && p.isArmor && p.isLightDefender);
		Assert.Equal(2f, p.fruitKoef);
		Assert.Equal(p.param.boostSlow * 0.5f, p.pepperSlow);
		// These are the saved counts in the files BoostData0 to BoostData6 after the start: the
		// items at index 2 and 3 keep one each, and the others are at 0.
		int[] left = { 0, 0, 1, 1, 0, 0, 0 };
		for (int i = 0; i < left.Length; i++) {
			Assert.Equal("{\"currentPlayerCount\":" + left[i] + "}", GameHarness.Saved("BoostData/BoostData" + i + ".json"));
		}
		// The five icons are fully opaque, and no active drug icon exists.
		foreach (string icon in new[] { "armor", "firstAid", "pepper", "vitamins", "arrester" }) {
			Assert.Equal(1f, GameHarness.Find(Panel + "PlayGameScreen/boosts/" + icon).GetComponent<UISprite>().color.a);
		}
		Assert.Null(GameObject.Find(Panel + "PlayGameScreen/boosts/drug"));
		GameHarness.NoErrors();
	}

	[Fact]
	public void WithNoMedicineAtZeroEnergyTooFewThoughtsOpenTheIdeasShopThenEnoughBuyOneAndTheRunGoesOn() {
		StartShortRun();
		Player p = Game.player;
		Phase first = p.phase.phase;
		// The player first passes one phase, then taps until energy is 0 and the medicine screen
		// is up with time stopped.
		Assert.True(Fly(() => p.phase.phase != first, 120f), "no phase was passed");
		Tap(() => GameManager.currentScreen == GameManager.UIScreenType.ScreenMedicine, 20f);
		Assert.Equal(GameManager.UIScreenType.ScreenMedicine, GameManager.currentScreen);
		Assert.Equal(0f, p.energy);
		Assert.Equal(0f, Time.timeScale);
		// This total is the saved thoughts plus the run's thoughts, and it must not change while
		// the shop is open and closed.
		int thoughts = GameManager.userData.thoughts + GameManager.userData.currentGameThoughts;
		// With too few thoughts, clicking the medicine closes BuyMedicine and leads to the ideas
		// shop, which is closed again. Nothing is spent, the medicine stays unused, and time stays
		// stopped.
		GameHarness.Click(Panel + "BuyMedicine/medicine");
		Host.RunFrames(60);
		Assert.Null(GameObject.Find(Panel + "BuyMedicine"));
		GameHarness.Click(Panel + "IdeasShop/btnClose");
		Host.RunFrames(60);
		Assert.Equal(thoughts, GameManager.userData.thoughts + GameManager.userData.currentGameThoughts);
		Assert.True(!p.medicineUsed && Time.timeScale == 0f);
		// With 150 more thoughts, one click buys the medicine. It restarts time and sets energy to
		// param.medicine × maxEnergy, compared to whole units; for example, 0.5 × 100 gives 50.
		Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, 150);
		thoughts += 150;
		GameHarness.Click(Panel + "BuyMedicine/medicine");
		Assert.Equal(GameManager.UIScreenType.ScreenPlayGame, GameManager.currentScreen);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(p.param.medicine * p.maxEnergy, p.energy, 0);
		Assert.True(p.medicineUsed && !p.dying);
		Assert.Equal(thoughts - 150, GameManager.userData.thoughts + GameManager.userData.currentGameThoughts);
		Assert.Equal("{\"currentPlayerCount\":0}", GameHarness.Saved("BoostData/BoostData2.json"));
		Fly(2f);
		Assert.False(p.died);
		GameHarness.NoErrors();
	}

	[Fact]
	public void ThePhasesPassInAShuffledOrderAndTheIslandOfTheEndPhaseWinsTheGameAndTheOutroPlays() {
		StartShortRun();
		Player p = Game.player;
		Phase end = Game.instance.endPhase;
		var passed = new System.Collections.Generic.List<Phase>();
		// a fruit in reach whenever energy runs low, as a player flies to one
		Func<bool, bool> fed = done => {
			// This runs on every check of the condition, which Fly makes on each frame. It drops
			// an apple whenever energy is under 30 and passes done through unchanged.
			if (Game.player.energy < 30f) {
				Place("Tropic/fruit_apple");
			}
			return done;
		};
		Assert.True(Fly(() => {
			// Each phase is recorded once, in the order met, and added only when it differs from
			// the last one recorded.
			if (passed.LastOrDefault() != p.phase.phase) {
				passed.Add(p.phase.phase);
			}
			return fed(p.phase.phase == end);
		}, 150f), "the end phase was not reached");
		// the five phases, one of each kind, in the run's shuffled order, marked on the progress bar as they end
		// (unless a mascot or a mission tip is showing just then)
		Assert.Equal(Game.instance.runtimePhases, passed);
		// The first five phases have five distinct UI types, and their names are not in the fixed
		// order given.
		Assert.Equal(5, passed.Take(5).Select(phase => phase.uiPhaseType).Distinct().Count());
		Assert.NotEqual(new[] { "Tropic", "Desert", "Sea", "Mountains", "Ice" }, passed.Take(5).Select(phase => phase.name));
		GameObject[] places = GameHarness.Find(Panel + "PlayGameScreen").GetComponent<PlayGameScreen>().places;
		// Between 2 and 5 progress bar places must differ from the given colour.
		Assert.InRange(places.Count(place => !place.GetComponent<UISprite>().color.Equals(new Color(69 / 255f, 79 / 255f, 117 / 255f, 255f))), 2, 5);
		// a new phase scores, plays its music and changes the sky
		Assert.True(GameManager.scoresManager.completeStageScore > 0);
		Assert.Contains(GameManager.musicManager.noiseAudioSources, source => source.clip == end.music && source.isPlaying);
		Assert.True(Fly(() => Game.backgroundManager.skyObject.renderer.sharedMaterial.mainTexture == end.stages[0].skyTexture, 10f), "the sky did not change");

		Assert.True(Fly(() => fed(p.win), 150f), "the island was not reached");
		Assert.Equal(Game.instance.endPhase, p.phase.phase);
		Assert.True(GameHarness.RunUntil(() => p.died, 20f), "no landing");
		Assert.True(GameManager.scoresManager.completeGameScore > 0);
		// the missions done in the run are counted, then listed on screen, then Continue goes on
		UIButtonMessage next = null;
		// next is assigned inside the condition. The wait ends when Continue is found and enabled,
		// its parent has x above −1000, and MissionComplete is gone.
		Assert.True(GameHarness.RunUntil(() => (next = GameObject.Find(Panel + "CurrentMissions/btnContinue")?.GetComponent<UIButtonMessage>()) != null && next.enabled && next.transform.parent.localPosition.x > -1000f && GameObject.Find(Panel + "MissionComplete") == null, 30f), "no missions list");
		GameHarness.Click(Panel + "CurrentMissions/btnContinue");
		// A click on the video player must enable the skip button's collider within 2 s, and a
		// click on skip then leads back to the menu.
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("skipBtn") != null, 10f), "no outro");
		GameHarness.Click("videoPlayer");
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("skipBtn").GetComponent<BoxCollider>().enabled, 2f));
		GameHarness.Click("skipBtn");
		// the menu, where the won run's score is entered first
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnSubmit") != null, 5f), "no menu");
		// After 300 more frames, the log holds exactly one line with "play outro_menu", and the
		// video player is gone.
		Host.RunFrames(300);
		Assert.Single(Host.log, line => line.Contains("play outro_menu"));
		Assert.Null(GameObject.Find("videoPlayer"));
		GameHarness.NoErrors();

		// the next game takes its island from the same pool, and it waits there for the player again
		GameHarness.Click("btnSubmit");
		// The score has been submitted; closing the table and opening the main menu lead to a
		// second run, which must also reach an island and land.
		GameHarness.Click(Panel + "HighScoresTable/btnClose");
		GameHarness.Click("btnMainmenu");
		Play();
		p = Game.player;
		Assert.True(Fly(() => fed(p.win), 300f), "the next island was not reached");
		Assert.True(GameHarness.RunUntil(() => p.died, 20f), "no landing in the next game");
	}

	[Fact]
	public void OnARockStageTheGyroBouncesOnItsPogo() {
		GameHarness.BootToMenu();
		// Part 9 of the gyro is equipped before Play, and on a rock stage the vehicle's chassis
		// must be the pogo chassis.
		GameManager.gadgetryStorage.gyro.parts[9].isEquip = true;
		LayerGenerated.MaxRepeatsOn = true;
		LayerGenerated.MaxRepeats = 1;
		Play();
		Player p = Game.player;
		int bounces = 0;
		Game.PlayerJumpAtPogo += () => bounces++;
		Assert.True(Fly(() => p.stageType == StageType.Rock, 120f), "no rock stage");
		Assert.Equal(p.vehicle.chassisPogo, p.vehicle.chassis);
		// With height 0, Fly taps only when the vehicle is tumbling or frozen, or is below 0 and
		// falling, so the gyro can come down and bounce. The event counts bounces, and after a
		// bounce the vertical speed is upward.
		Assert.True(Fly(() => bounces > 0, 10f, 0f), "no bounce");
		Assert.True(p.verticalVelocity > 0f);
		GameHarness.NoErrors();
	}
}
