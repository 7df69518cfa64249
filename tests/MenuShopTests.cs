/*
 * Drives the game's menu end to end through GameHarness: each test boots to the menu, clicks UI
 * objects by their path under Panel, steps the engine with Host.RunFrames, and then checks labels,
 * PlayerPrefs, saved JSON files and static game state. Some tests boot a second time with
 * GameHarness.dataPath to check that saved settings or purchases carry into a new start. Store
 * products count as paid only after AppStore.MarkBoughtForTest marks them. Each test ends with
 * GameHarness.NoErrors.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// J21 to J27: settings, the shop hub, vehicle parts, boosts, the ideas shop, kid mode and triple ideas, free ideas
public class MenuShopTests : GameTest
{
	/// <summary>
	/// root of every UI path the tests click or read.
	/// </summary>
	const string Panel = "UI Root/Camera/Panel/";

	/// <summary>
	/// credits thoughts through the shop source so a test starts from a known balance, e.g. 700 in
	/// the garage test.
	/// </summary>
	static void Give(int thoughts) {
		Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, thoughts);
	}

	// taps a button and runs until the loading screen has faded in and out again
	static void Tap(string path) {
		GameHarness.Click(path);
		// tests use plain Click where the next check reads the same screen, and Tap where another
		// screen has to load first.
		Host.RunFrames(90);
	}

	[Fact]
	public void SlideMenuCheckboxesMuteMusicAndSoundAndTheNextStartKeepsIt() {
		GameHarness.BootToMenu();
		GameHarness.Click(Panel + "SlideMenu/btnOpenClose");
		Assert.True(SlideMenu.isOpenSlideMenu);
		Assert.Contains(GameManager.musicManager.musicAudioSources, source => source.isPlaying);
		GameHarness.Click(Panel + "SlideMenu/btnMusic");
		GameHarness.Click(Panel + "SlideMenu/btnSound");
		// the music and sound checkboxes switch off both the music sources and the noise sources,
		// and write 0 to their PlayerPrefs keys; the default of 1 makes the check fail if a key
		// was never written.
		Assert.DoesNotContain(GameManager.musicManager.musicAudioSources, source => source.isPlaying);
		Assert.DoesNotContain(GameManager.musicManager.noiseAudioSources, source => source.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("isMusicOn", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("isSoundOn", 1));
		Assert.Equal(0f, NGUITools.soundVolume);

		// booting again on the same data path shows that both mute flags come back from the saved
		// settings, and that an unchecked box means muted.
		GameHarness.BootToMenu(GameHarness.dataPath);
		Assert.True(GameManager.isMuteMusic && GameManager.isMuteSound);
		Assert.False(GameHarness.Find(Panel + "SlideMenu/btnMusic").GetComponent<UICheckbox>().isChecked);
		GameHarness.Click(Panel + "SlideMenu/btnOpenClose");
		GameHarness.Click(Panel + "SlideMenu/btnSound");
		// switching sound back on writes 1 and restores the NGUI volume to 100.
		Assert.Equal(1, PlayerPrefs.GetInt("isSoundOn", 0));
		Assert.Equal(100f, NGUITools.soundVolume);

		// the pause menu's checkboxes show and switch their own setting
		GameHarness.Click("btnPlay");
		Assert.True(GameHarness.RunUntil(() => GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame, 30f));
		GameHarness.Click("btnPause");
		// the pause menu reads the current state, so music shows off and sound on, as left by the
		// steps above.
		Assert.False(GameHarness.Find(Panel + "MenuPanel/btnMusic").GetComponent<UICheckbox>().isChecked);
		Assert.True(GameHarness.Find(Panel + "MenuPanel/btnSound").GetComponent<UICheckbox>().isChecked);
		GameHarness.Click(Panel + "MenuPanel/btnMusic");
		Assert.Equal(1, PlayerPrefs.GetInt("isMusicOn", 0));
		GameHarness.NoErrors();
	}

	[Fact]
	public void ShopShowsTheThoughtsAndHowManyUpgradesTheyBuy() {
		GameHarness.BootToMenu();
		Give(700);
		Tap(Panel + "screenGameOver/btnShop");
		Assert.Equal("700", GameHarness.Label(Panel + "ShopWindow/cash"));
		Assert.Equal("4", GameHarness.Label(Panel + "ShopWindow/buyWarning/count"));
		Tap(Panel + "ShopWindow/btnClose");
		// closing the shop removes its window from the scene and returns to the game over screen.
		Assert.Null(GameObject.Find(Panel + "ShopWindow"));
		GameHarness.Find(Panel + "screenGameOver/btnPlay");
		GameHarness.NoErrors();
	}

	[Fact]
	public void GaragePartIsBoughtSavedAndRaisesTheNextRunsEnergyAndTooFewThoughtsOpenTheIdeasShop() {
		GameHarness.BootToMenu();
		Give(700);
		Tap(Panel + "screenGameOver/btnShop");
		Tap(Panel + "ShopWindow/btnVehicles");
		const string Garage = Panel + "GadgetryShopScreen/";
		Assert.Equal(Localization.instance.Get("ttrlGadgetry"), GameHarness.Label(Garage + "cloudHelp/text"));
		// the first visit to the garage shows its tutorial cloud and records it as seen in the
		// tutorial save.
		Assert.Contains("\"Gadgetry\":1", GameHarness.Saved("Tutorial/TutorialData.json"));
		Tap(Garage + "btnNext");
		// btnNext brings the hover menu to the centre, and btnPrev returns to the gyro menu.
		Assert.Equal(Vector3.zero, GameHarness.Find(Garage + "MenuHover").transform.localPosition);
		Tap(Garage + "btnPrev");
		GameHarness.Click(Garage + "MenuGyro/propellerCloud/cloud");
		Assert.Equal("Propeller I", GameHarness.Label(Garage + "WindowSale/name"));
		GameHarness.Click(Garage + "WindowSale/btnBuy");
		GameHarness.Click(Garage + "MenuGyro/boxCloud/cloud");
		Assert.Equal("300", GameHarness.Label(Garage + "WindowSale/cost"));
		GameHarness.Click(Garage + "WindowSale/btnBuy");
		// 700 thoughts minus 300 for the box leaves 400, so ending at 100 also means the propeller
		// cost 300.
		Assert.Equal("100", GameHarness.Label(Garage + "cash"));
		Assert.Equal("Upgrades: 2/21", GameHarness.Label(Garage + "MenuGyro/upgrades"));
		Assert.Contains("\"thoughts\":100", GameHarness.Saved("UserData/UserData.json"));
		bool[] saved = LitJson.JsonMapper.ToObject<Dictionary<string, bool[]>>(GameHarness.Saved("VehicleShop/Gyro.json"))["partsData"];
		// bought parts are stored by index in partsData, and part 3 stays unbought while the shop
		// reports it at level 1.
		Assert.True(saved[0] && saved[12] && !saved[3]);
		Assert.Equal(1, GameManager.gadgetryStorage.gyro.GetBuyParts()[3].level);

		GameHarness.Click(Garage + "MenuGyro/wheelsCloud/cloud");
		Tap(Garage + "WindowSale/btnBuy");
		// with 100 thoughts the wheels purchase leaves the balance as it was, and the ideas shop
		// opens while the garage shop stays set.
		Assert.Equal(100, GameManager.userData.thoughts);
		Assert.NotNull(ShopWindow.gadgetryShop);
		GameHarness.Find(Panel + "IdeasShop");
		GameHarness.NoErrors();

		GameHarness.BootToMenu(GameHarness.dataPath);
		GameHarness.Click(Panel + "screenGameOver/btnPlay");
		Assert.True(GameHarness.RunUntil(() => Game.player != null && GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame, 30f), "the run did not start");
		Host.RunFrames(5);
		// the next run starts with a max energy of 120 after the parts bought above.
		Assert.Equal(120f, Game.player.maxEnergy);
	}

	[Fact]
	public void BoostIsBoughtSavedAndNoticedAndTooFewThoughtsOpenTheIdeasShop() {
		GameHarness.BootToMenu();
		Give(500);
		Tap(Panel + "screenGameOver/btnShop");
		Tap(Panel + "ShopWindow/btnBoosts");
		const string Grid = Panel + "BoostsShop/clip/grid/";
		GameHarness.Click(Grid + "boost1/btnBuy");
		Assert.Equal("You bought Double pepper for 200 thoughts.", GameHarness.Label(Panel + "BuyNotice/text"));
		Assert.Equal("1 left", GameHarness.Label(Grid + "boost1/left"));
		Assert.Equal("300", GameHarness.Label(Panel + "BoostsShop/cash"));
		// 500 minus 200 leaves 300, and boost1 is saved to file index 0, so indexes run one lower
		// than the object names.
		Assert.Equal("{\"currentPlayerCount\":1}", GameHarness.Saved("BoostData/BoostData0.json"));
		Host.RunFrames(40);
		// the buy notice has gone again after 40 frames.
		Assert.Null(GameObject.Find(Panel + "BuyNotice"));

		Tap(Grid + "boost4/btnBuy");
		// at 300 thoughts boost4 is not bought, no save file is written for index 3, and the ideas
		// shop opens.
		Assert.False(File.Exists(Path.Combine(GameHarness.dataPath, "BoostData", "BoostData3.json")));
		Assert.Equal(300, GameManager.userData.thoughts);
		GameHarness.Find(Panel + "IdeasShop");
		GameHarness.NoErrors();
	}

	[Fact]
	public void IdeasShopPurchaseCreditsNothingUntilTheStoreHasItPaid() {
		GameHarness.BootToMenu();
		Tap(Panel + "screenGameOver/btnShop");
		Tap(Panel + "ShopWindow/btnIdeas");
		const string Shop = Panel + "IdeasShop/";
		Assert.Equal("$ 0.99", GameHarness.Label(Shop + "clip/grid/item1/price"));
		GameHarness.Click(Shop + "clip/grid/item1/btnBuy");
		Host.RunFrames(5);
		// without a paid mark the store logs a failed purchase, shows no progress screen and
		// leaves quitting allowed.
		Assert.Contains(Host.log, line => line.Contains("AppStore: purchase failed thoughts_small"));
		Assert.Null(GameObject.Find(Panel + "screenStoreKidProgress"));
		Assert.True(GameManager.canQuit);
		GameHarness.Click(Shop + "btnRestore");
		Host.RunFrames(5);
		// restoring with nothing paid restores 0 products and leaves the balance at 0.
		Assert.Equal(0, GameManager.userData.thoughts);
		Assert.Contains(Host.log, line => line.Contains("AppStore: restored 0 products"));

		AppStore.MarkBoughtForTest("thoughts_small");
		GameHarness.Click(Shop + "clip/grid/item1/btnBuy");
		Host.RunFrames(5);
		// once marked, thoughts_small credits 2000 and saves it straight away.
		Assert.Equal("2000", GameHarness.Label(Shop + "cash"));
		Assert.Contains("\"thoughts\":2000", GameHarness.Saved("UserData/UserData.json"));
		GameHarness.NoErrors();
	}

	[Fact]
	public void KidModeIsBoughtFromTheStoreThenTurnsOnAndOff() {
		GameHarness.BootToMenu();
		const string Kid = Panel + "screenGameOver/leftBtn/btnKidmode/";
		GameHarness.Click(Kid + "invoker");
		Host.RunFrames(5);
		// an unpaid kid mode stays not bought after a tap.
		Assert.False(GameManager.realMoneyShopManager.kidMode.type.isBuy);

		AppStore.MarkBoughtForTest("kid_mode");
		AppStore.MarkBoughtForTest("multy_idea");
		GameHarness.Click(Kid + "invoker");
		GameHarness.Click(Panel + "screenGameOver/leftBtn/btnTripleIdea");
		Host.RunFrames(5);
		// after marking, the first tap buys kid mode and the triple idea button shows its active
		// label.
		Assert.True(GameManager.realMoneyShopManager.kidMode.type.isBuy);
		GameHarness.Find(Panel + "screenGameOver/leftBtn/btnTripleIdea/lblActive");
		GameHarness.Click(Kid + "invoker");
		Assert.True(GameManager.isActiveKidMode);
		Assert.Equal("ON", GameHarness.Label(Kid + "lblOnOff"));
		// with kid mode on the shop button is hidden, and switching it off brings the button back.
		Assert.Null(GameObject.Find(Panel + "screenGameOver/btnShop"));
		GameHarness.Click(Kid + "invoker");
		Assert.False(GameManager.isActiveKidMode);
		GameHarness.Find(Panel + "screenGameOver/btnShop");
		GameHarness.NoErrors();
	}

	[Fact]
	public void FreeIdeasButtonStaysHidden() {
		GameHarness.BootToMenu();
		Tap(Panel + "screenGameOver/btnShop");
		// the free ideas button is missing from both the shop window and the game over screen.
		Assert.Null(GameObject.Find(Panel + "ShopWindow/btnFreeIdeas"));
		Assert.Null(GameObject.Find(Panel + "screenGameOver/btnFreeIdeas"));
		GameHarness.NoErrors();
	}
}
