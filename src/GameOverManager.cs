/*
 * Runs the menu screen shown before the first run and after each run ends. Start registers this
 * screen's labels and parent with UIManager, subscribes to thought changes and builds the menu
 * without any video. ShowGameOverScreen chooses between the intro video, the outro video or
 * ShowGameOverScreenFromComix, and the videos call back into that method through onFinished.
 * ShowGameOverScreenFromComix then opens NewHighScores or ResultsGameWindow depending on where the
 * score landed. OnAgain hands the loading screen this object and the name
 * AgainActionAfterLoadinScreen, which may play a second video before AgainAction restarts the
 * game.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour
{
	public GameObject gadgetryWarning;
	public UILabel lblUpgradeCount;
	public GameManager gameManager;
	public CurrentMissions missionsUnComplete;
	public NewHighScores newScores;
	public ResultsGameWindow resultWindow;
	public HighScoresTable tablescores;
	public MenuPanel topMenu;	
	public PauseButton pauseButton;
	public LoadingScreen loadingScreen;
	public RankPanel rankPanel;
	public GameObject btnPlay;
	public GameObject btnShop;
	public GameObject btnFreeIdeas;
	public RankWindow rankWindow;
	public MissionComplete missionCompleteWindow;	
	public UILabel cashIdea;
	public GameObject dynamBg;
	public PlayGameScreen gamePlayScreen;
	public ButtonsFeature leftBtn;


	private Vector2 _currentScreenSize;

	/// <summary>
	/// Static flag shared with other screens; HideRightPanel clears it and restores the play and
	/// shop buttons only when it is true.
	/// </summary>
	public static bool isOpenRightPanel = false;
	
	public GameObject gameOverInvoker;

	public Vector3 hidePos;
	public Vector3 showPos;
	private Vector3 hidePanelPos;
	private Vector3 showPanelPos;
	/// <summary>
	/// Static copy of btnPlay, set in Start, so code without a reference to this instance can reach
	/// the play button.
	/// </summary>
	public static GameObject buttonPlay;

	/// <summary>
	/// Set by AgainAction when a run starts and cleared by ShowGameOverScreen when the menu
	/// returns.
	/// </summary>
	public static bool isGameStarted;

	public UILabel twitterGiftLbl;
	public UILabel facebookGiftLbl;

	private bool _isEnableFreeIdeas;

	/// <summary>
	/// The loading screen is published to UIManager and shown in Awake, so it covers the menu while
	/// Start builds it; OnFinishPlayIntroBeforeMenuMovie hides it again.
	/// </summary>
	void Awake()
	{
		Resources.UnloadUnusedAssets();
		UIManager.loadingScreen = loadingScreen;
		loadingScreen.Activate();
		loadingScreen.Show(false);
	}

	void Start()
	{
		UIManager.twitterGiftLbl = twitterGiftLbl;
		UIManager.facebookGiftLbl = facebookGiftLbl;
		UIManager.screensParent = this.transform.parent;
		GameManager.currentScreen = GameManager.UIScreenType.ScreenStartGame;
		GameManager.onPressEscapeBtn = null;
		buttonPlay = btnPlay;
		// The thoughts counter stays hidden on the menu; ShowGameOverScreen and
		// ShowGameOverScreenFromComix hide it again each time the menu returns.
		cashIdea.cachedTransform.parent.gameObject.SetActiveRecursively(false);
		// On screens wider than 1136 pixels the counter's y offset is doubled, so a local y of 20
		// becomes 40; x and z are kept.
		if(Screen.width > 1136)
			cashIdea.cachedTransform.localPosition = new Vector3(cashIdea.cachedTransform.localPosition.x, cashIdea.cachedTransform.localPosition.y * 2, cashIdea.cachedTransform.localPosition.z);
		
		// The handler stays subscribed to the static event until OnDestroy removes it.
		Game.PlayerChangeThought += PlayerChangeThought;
		
		CheckFreeIdeasButton();
		ShowEndGameMassage();
		// Called directly rather than as a video callback, so the first menu appears without the
		// start intro; ShowIntroBeforeMenu(false) would also route here.
		OnFinishPlayIntroBeforeMenuMovie();
	}

	void OnDestroy()
	{
		Game.PlayerChangeThought -= PlayerChangeThought;
	}

	void OnFinishPlayIntroBeforeMenuMovie()
	{
		topMenu.SetAnchorDevice();
		Game.userData.SetNextStory(dynamBg.transform);
			
		// Passing false skips the start intro, so only the outro or the plain menu path can
		// follow.
		ShowGameOverScreen(gameObject, false);		
		newScores.gameObject.SetActiveRecursively(false);
		loadingScreen.Hide(true);
	}

	/// <summary>
	/// The object is toggled only when its state differs. The warning is refreshed only on enable,
	/// and the new-score panel is always hidden, so callers that need that panel must show it after
	/// this call.
	/// </summary>
	public void EnableGameOver(bool enable)
	{
		if (gameObject.active != enable)
			NGUITools.SetActive(this.gameObject, enable);
		if (enable)
			CheckGadgetryWarning();
		
		if (!GameManager.isEnableRealShop)
			leftBtn.gameObject.SetActiveRecursively(false);

		newScores.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The button ends up visible only when _isEnableFreeIdeas is set and kid mode is off; every
	/// other case hides it, and each branch checks the current state first.
	/// </summary>
	public void CheckFreeIdeasButton()
	{
		if (_isEnableFreeIdeas)
		{
			if (GameManager.isActiveKidMode)
			{
				if (btnFreeIdeas.active)
					btnFreeIdeas.SetActiveRecursively(false);
			}
			else
			{
				if (!btnFreeIdeas.active)
					btnFreeIdeas.SetActiveRecursively(true);
			}
		}
		else
		{
			if (btnFreeIdeas.active)
				btnFreeIdeas.SetActiveRecursively(false);
		}
	}

	public void CheckBoughtFeature()
	{
		if (GameManager.isEnableRealShop)
			leftBtn.CheckBoughtFeature();
	}

	/// <summary>
	/// Static so ResultsGameWindow.Close can call it. The dialog shows only while the stored key is
	/// 0, the story index is 0 and at least one attempt exists, and the key is set to 1 before
	/// showing it, so it appears once until ShowResultWindow resets the key to 0; AgainAction also
	/// sets it to 1.
	/// </summary>
	public static void ShowEndGameMassage()
	{
		int isShowEndGameMassage = PlayerPrefs.GetInt("isShowEndGameMassage", 0);
		if (isShowEndGameMassage == 0 && GameManager.userData.backgroundStoryData.currentStory == 0 && GameManager.statistics.attempts > 0)
		{
			PlayerPrefs.SetInt("isShowEndGameMassage", 1);
			
			if (GameManager.userData.IsShowEndComix())
				UIManager.CreateAndShowSocialProgressDialog(Localization.instance.Get("msgCompleteGameStory"),Localization.instance.Get("msgRestartStory"), Localization.instance.Get("ttlNewStory"));
			else
				UIManager.CreateAndShowSocialProgressDialog(Localization.instance.Get("msgFailGameStory"), Localization.instance.Get("msgRestartStory"), Localization.instance.Get("ttlNewStory"));
		}
	}

	/// <summary>
	/// The label shows how many upgrades the current thoughts can buy and the warning is visible
	/// only above zero: 3 shows "3", 0 hides it. The gift check runs even when no warning object is
	/// assigned.
	/// </summary>
	public void CheckGadgetryWarning()
	{
		if(gadgetryWarning)
		{
			int upgradeCount = GameManager.gadgetryStorage.Check4AvaibleUpgrades(GameManager.userData.thoughts);
			lblUpgradeCount.text = upgradeCount.ToString();
			NGUITools.SetActive(gadgetryWarning, upgradeCount > 0 ? true : false);
		}
		UIManager.CheckFacebookAndTwitterForGift();
	}

	public void HideGameOverScreen()
	{
		EnableGameOver(false);
	}

	/// <summary>
	/// The game is destroyed before the menu is enabled, and menu music and noise restart here,
	/// which is why the outro path stops them beforehand.
	/// </summary>
	public void ShowGameOverScreenFromComix()
	{
		gameManager.DestroyGame();

		EnableGameOver(true);
		cashIdea.cachedTransform.parent.gameObject.SetActiveRecursively(false);
		GameManager.currentScreen = GameManager.UIScreenType.ScreenStartGame;

		Game.TriggerPlayerOpenMenu("gameOver");

		GameManager.musicManager.PlayMusic(GameManager.musicManager.soundData.menuMusic);
		GameManager.musicManager.PlayNoise(GameManager.musicManager.soundData.menuNoise);

		CheckGadgetryWarning();
		CheckBoughtFeature();

		//BoxCollider. Show and hide Game Over screen
		gameObject.GetComponent<BoxCollider>().enabled = false;
		// When the stored invoker's parent has a TweenPosition, it is played in reverse.
		if (gameOverInvoker.transform.parent.gameObject.GetComponent<TweenPosition>() != null)
		{
			gameOverInvoker.transform.parent.gameObject.GetComponent<TweenPosition>().Play(false);
		}
		SpringPosition.Begin(this.gameObject, showPos, 44f);
		
		GameManager.userData.SetNextStory(dynamBg.transform);		
		NGUITools.SetActive(dynamBg, true);
		
		topMenu.ShowTopMenu(false);		
		newScores.gameObject.SetActiveRecursively(false);

		// A place of 0 or more opens name entry, with place 0 getting the new-highscore title; -2
		// adds the score and opens the result window with the again button; any other value leaves
		// the plain menu. Both overlays are skipped while AcceptWindow.isNewStory is set, and the
		// play button is hidden so the overlay owns the next tap.
		int tablePlace = Game.scoresManager.IsPlayerScoreHitToTop();
		
		if (tablePlace > -1 && AcceptWindow.isNewStory == false)
		{		
			if (btnPlay != null && btnPlay.active == true)
				NGUITools.SetActive(btnPlay, false);

			newScores.ShowNewHighScore(tablePlace == 0 ? true : false);
		}
		else if (tablePlace == -2 && AcceptWindow.isNewStory == false)
		{
			if (btnPlay != null && btnPlay.active == true)
				NGUITools.SetActive(btnPlay, false);

			GameManager.scoresManager.SetAddToScore(true);
			resultWindow.ShowResultWindow(false, true);
		}
		UIManager.loadingScreen.Hide(true);
	}

	/// <summary>
	/// Pending rank and mission popups are skipped and the mission tip reset before the menu is
	/// enabled. The invoker is stored for the tween reversed in ShowGameOverScreenFromComix.
	/// </summary>
	public void ShowGameOverScreen(GameObject invoker, bool isShowStartComix)
	{
		GameManager.currentScreen = GameManager.UIScreenType.ScreenStartGame;

		rankWindow.Skip();
		missionCompleteWindow.Skip();
		gamePlayScreen.missionTip.ResetPos();
		
		EnableGameOver(true);
		cashIdea.text = Game.userData.thoughts.ToString();
		cashIdea.cachedTransform.parent.gameObject.SetActiveRecursively(false);

		if(isGameStarted)
			isGameStarted = false;
		gameOverInvoker = invoker;
		// The start intro plays only when the caller asks and user data allows it, and it ends in
		// ShowGameOverScreenFromComix; the outro stops the current music and noise first and ends
		// in the same method.
		if(isShowStartComix && GameManager.userData.IsShowStartComix())
		{
			ShowIntroBeforeMenu(true);
		}
		else if(GameManager.userData.IsShowEndComix())
		{
			GameManager.musicManager.StopCurrentMusic();
			GameManager.musicManager.StopCurrentNoise();
			
			ShowOutro();
		}
		else
		{
			ShowGameOverScreenFromComix();
		}
	}

	/// <summary>
	/// Does nothing while a run is being played. The result window closes without the end-game
	/// message, and the slide menu's OpenMenu is called when its static flag says it is open,
	/// before the shop is shown.
	/// </summary>
	private void OpenGadgetryShop()
	{
		// Pause state is not game over
		if (GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame) return;
		var slideMenu = topMenu.btnMenu.GetComponent<SlideMenu>();
		if (resultWindow.gameObject.active)
			resultWindow.CloseWithoutShowEndGameMessage();
		if (SlideMenu.isOpenSlideMenu)
			slideMenu.OpenMenu();

		HideRightPanel();
		slideMenu.ShowShop();
	}

	private void OpenFreeIdeas()
	{
		Debug.Log("TapJoy");
		if (GameManager.tapJoyManager != null)
			GameManager.tapJoyManager.ShowOffers();
	}
	
	/// <summary>
	/// The stored key is set to 1 so the end-game message stays off during the run. isNewStory is
	/// cleared so the next menu visit can offer the score overlays, and RestartGame runs before the
	/// energy bar and play screen are set up.
	/// </summary>
	public void AgainAction()
	{
		PlayerPrefs.SetInt("isShowEndGameMassage", 1);
		Game.TriggerPlayerRunGame();
		missionsUnComplete.DeleteCurrentMissions();
		GameManager.musicManager.PlayMusic(GameManager.musicManager.soundData.gameMusic);

		if (!isGameStarted)
			isGameStarted = true;
		AcceptWindow.isNewStory = false;
		topMenu.ShowTopMenu(false);
		HideRightPanel();
		if(resultWindow.isOpenresultWindow)
			resultWindow.CloseWithoutShowEndGameMessage();
		gameManager.RestartGame();
		gamePlayScreen.SetEnergyBar();
		NGUITools.SetActive(dynamBg, false);
		EnableGameOver(false);
		gamePlayScreen.ShowScreen(true);
	}
	/// <summary>
	/// Reached through the loading screen from OnAgain. When the start comic is due, music and
	/// noise stop and IntroAfterMenu plays, whose onFinished leads to AgainAction; otherwise the
	/// run restarts at once.
	/// </summary>
	private void AgainActionAfterLoadinScreen()
	{
		if(GameManager.userData.IsShowStartComix())
		{
			GameManager.musicManager.StopCurrentMusic();
			GameManager.musicManager.StopCurrentNoise();
			
			ShowIntroAfterMenu();
		}
		else
		{
			AgainAction();
		}
	}
	void OnFinishPlayIntroAfterMenuMovie()
	{
		AgainAction();
	}

	public void OnAgain(GameObject sender)
	{
		UIManager.loadingScreen.Show(true, gameObject, "AgainActionAfterLoadinScreen");
	}

	/// <summary>
	/// isResetStory picks the callback: true leads to ShowGameOverScreenFromComix, false rebuilds
	/// the menu through OnFinishPlayIntroBeforeMenuMovie.
	/// </summary>
	private void ShowIntroBeforeMenu(bool isResetStory)
	{
		UIVideoPlayer uiVideoPlayer = UIManager.CreateAndShowPlayVideoScreen();

		if(isResetStory)
			uiVideoPlayer.onFinished = ShowGameOverScreenFromComix;
		else
			uiVideoPlayer.onFinished = OnFinishPlayIntroBeforeMenuMovie;
		
		uiVideoPlayer.PlayVideo(UIVideoPlayer.GameVideos.IntroBeforeMenu);
	}
	
	private void ShowIntroAfterMenu()
	{
		UIVideoPlayer uiVideoPlayer = UIManager.CreateAndShowPlayVideoScreen();
		uiVideoPlayer.onFinished = OnFinishPlayIntroAfterMenuMovie;
		
		uiVideoPlayer.PlayVideo(UIVideoPlayer.GameVideos.IntroAfterMenu);
	}
	
	private void ShowOutro()
	{
		UIVideoPlayer uiVideoPlayer = UIManager.CreateAndShowPlayVideoScreen();
		uiVideoPlayer.onFinished = ShowGameOverScreenFromComix;
		
		uiVideoPlayer.PlayVideo(UIVideoPlayer.GameVideos.OutroMenu);
	}
	
	/// <summary>
	/// During play, pause or medicine screens the counter shows the current run's thoughts and
	/// updates only for ThoughtObject changes; on any other screen it shows the total, and the
	/// upgrade warning is rechecked while this menu is active.
	/// </summary>
	public void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
	{
		if(GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame || GameManager.currentScreen == GameManager.UIScreenType.ScreenPause || GameManager.currentScreen == GameManager.UIScreenType.ScreenMedicine)
		{
			if(changeThoughtSource == Game.ChangeThoughtSource.ThoughtObject)
				cashIdea.text = Game.userData.currentGameThoughts.ToString();
		}
		else
		{
			cashIdea.text = Game.userData.thoughts.ToString();
			if(gameObject.active)
			{
				CheckGadgetryWarning();
			}
		}
		
	}

	public void ShowTopMenu()
	{
		gamePlayScreen.ShowScreen(false);
	}

	/// <summary>
	/// Enabling sizes the collider to the screen in pixels, for example 1136 by 640, and turns on
	/// its UIButtonMessage so taps reach this object; disabling turns both off. Nothing changes
	/// when the collider is already in the requested state.
	/// </summary>
	public void EnableCollider(bool enable)
	{
		BoxCollider coll = gameObject.GetComponent<BoxCollider>();
		if(enable == true)
		{
			if(coll.enabled == false)
			{
				coll.size = new Vector3(Screen.width, Screen.height, 0);
				coll.enabled = true;
				gameObject.GetComponent<UIButtonMessage>().enabled = true;
			}
		}
		else
		{
			if(coll.enabled == true)
			{
				coll.enabled = false;
				gameObject.GetComponent<UIButtonMessage>().enabled = false;
			}
		}		
	}

	/// <summary>
	/// With the right panel open, it clears the flag, restores the play and shop buttons and
	/// refreshes the warning; otherwise it calls OpenMenu on the slide menu only when that menu is
	/// flagged open. Both paths turn off the tap collider.
	/// </summary>
	public void HideRightPanel()
	{
		if(isOpenRightPanel)
		{
			isOpenRightPanel = false;

			if (!btnPlay.active)
				btnPlay.SetActiveRecursively(true);

			if (!btnShop.active)
				btnShop.SetActiveRecursively(true);
			
			CheckGadgetryWarning();
			BoxCollider coll = gameObject.GetComponent<BoxCollider>();

			if (coll.enabled == true)
			{
				coll.enabled = false;
				gameObject.GetComponent<UIButtonMessage>().enabled = false;
			}
		}
		else
		{
			if (SlideMenu.isOpenSlideMenu)
			{
				SlideMenu sm = topMenu.btnMenu.GetComponent<SlideMenu>();
				sm.OpenMenu();
				
				BoxCollider coll = gameObject.GetComponent<BoxCollider>();
				if (coll.enabled == true)
				{
					coll.enabled = false;
					gameObject.GetComponent<UIButtonMessage>().enabled = false;
				}
			}
		}
	}
}
