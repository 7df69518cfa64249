/*
 * A confirmation dialog used from two screens: on the start screen it asks whether to begin a new
 * story, and on the pause screen whether to leave the current one. ShowWindow fills the texts for
 * the current screen, blocks pausing and spreads a tint behind the window, and CloseWindow
 * reverses those steps. OnAccept has the loading screen fade in and then call back, by name, a
 * method on this object that restarts the story or quits to the menu. On the pause screen, a
 * mission marked done makes it resume play instead. Start hides the window.
 */
using UnityEngine;

public class AcceptWindow : MonoBehaviour
{
	
	public UILabel textMessage;
	
	public UISlicedSprite tintbg;
	
	public UILabel titleMessage;
	public GameOverManager screenGameOver;
	
	
	public float widePad;
	
	/// <summary>
	/// Static flag set to true once a new story has been started from this window.
	/// </summary>
	public static bool isNewStory = false;
	
	

	private bool isShowWindow;
	private Transform transWindow;
	
	private void Start()
	{
		transWindow = transform;
		EnableAcceptWindow(false);
	}

	public void EnableAcceptWindow(bool yes)
	{
		// The state is compared first so that SetActive is called just when it would change
		// something.
		if(gameObject.active != yes)
			NGUITools.SetActive(gameObject,yes);
	}

	public void ShowWindow()
	{
		GameManager.canPause = false;
		EnableAcceptWindow(true);
		
		if(GameManager.currentScreen == GameManager.UIScreenType.ScreenStartGame)
		{
			// Escape is pointed at CloseWindow on the start screen; on the pause screen the
			// existing handler is left as it was.
			GameManager.onPressEscapeBtn = this.CloseWindow;
			Game.TriggerPlayerOpenMenu("newStory");			
			titleMessage.text = Localization.instance.Get("lblNewStory");
			textMessage.text = Localization.instance.Get("msgNewStory");
			
		}else if(GameManager.currentScreen == GameManager.UIScreenType.ScreenPause)
		{
			Game.TriggerPlayerOpenMenu("quitToMainMenu");
			titleMessage.text = Localization.instance.Get("lblLeaveStory");
			textMessage.text = Localization.instance.Get("msgAreYouSure");
		}
		
		if(!isShowWindow)
			isShowWindow = true;
		
		if(!tintbg.enabled)
			tintbg.enabled = true;
		
		// The tint sits at z -50 and the window at -51, so the window draws in front of the tint.
		// widePad enlarges the tint past the screen: 1280x720 with widePad 20 gives a 1300x740
		// tint.
		tintbg.transform.localPosition = new Vector3(0,0,-50);
		tintbg.transform.localScale = new Vector3(Screen.width + widePad,Screen.height + widePad,1);		
		transWindow.localPosition = new Vector3(0,0,-51);
	}
	
	public void CloseWindow()
	{
		GameManager.onPressEscapeBtn = null;
		GameManager.canPause = true;
		
		if(isShowWindow)
			isShowWindow = false;
		
		if(tintbg.enabled)
		{
			// On the start screen the tint goes back to z 0 and is hidden. On the pause screen it
			// stays enabled and drops back to z -0.17.
			if(GameManager.currentScreen == GameManager.UIScreenType.ScreenStartGame)
			{
				tintbg.transform.localPosition = new Vector3(0,0,0);								
				tintbg.enabled = false;
			}else if(GameManager.currentScreen == GameManager.UIScreenType.ScreenPause)
			{
				tintbg.transform.localPosition = new Vector3(0,0,-0.17f);								
			}
			
		}
		
		// ShowPlayButton checks isShowWindow, so it has to run after the flag is cleared above.
		if(GameManager.currentScreen != GameManager.UIScreenType.ScreenPause)
		{
			ShowPlayButton();
		}
		
		EnableAcceptWindow(false);
	}
	
	public void OnAccept()
	{
		if(GameManager.currentScreen == GameManager.UIScreenType.ScreenStartGame)
		{
			UIManager.loadingScreen.Show(true,gameObject,"OnEndShowLoadingScreenToRestartStory");
			
		}
		else if(GameManager.currentScreen == GameManager.UIScreenType.ScreenPause)
		{		
			// Looks for any current mission with isDone. If one exists and a PauseScreen is found
			// under the parent, play resumes with pausing blocked, the vehicle cleared and the
			// pause button hidden, instead of quitting.
			MissionGroup.Mission[] currentMissions = GameManager.missionManager.GetCurrentMissions();
			bool isContain = false;
			
			if(currentMissions != null)
			{
				foreach(var mis in currentMissions)
				{
					if(mis.isDone)
					{
						isContain = true;
						break;
					}
				}
			}
			
			PauseScreen ps = transWindow.parent.GetComponentInChildren<PauseScreen>();			
			if(isContain && ps != null)
			{
				CloseWindow();
				ps.Resume();
				GameManager.canPause = false;
				Game.player.vehicleType = Player.VehicleType.None;
				UIManager.topPanel.pauseScreen.playGameScreen.btnPause.ShowPauseButton(false);
			}else{
				// On quitting, scores are not added, and InstantQuitAfterLoadingScreen runs once
				// the loading screen is shown.
				GameManager.scoresManager.SetAddToScore(false);
				UIManager.loadingScreen.Show(true,gameObject,"InstantQuitAfterLoadingScreen");
			}
		}
	}

	void OnEndShowLoadingScreenToRestartStory()
	{
		PlayerPrefs.SetInt("isShowEndGameMassage",1);
		
		// True when no game has been completed yet.
		bool isPlayerComplete = GameManager.statistics.numberOfCompleteGames == 0 ? true : false;
		Game.TriggerPlayerRestartStory(isPlayerComplete);		
		
		// The window is closed before the story and managers are reset and the game over screen
		// opens.
		CloseWindow();
		GameManager.userData.ResetStory(true);
		
		GameManager.tutorialManager.Reset();
		GameManager.scoresManager.Reset();
		
		isNewStory = true;
		GameManager.musicManager.StopCurrentMusic();
		GameManager.musicManager.StopCurrentNoise();
		screenGameOver.ShowGameOverScreen(gameObject,true);
	}
	
	
	void InstantQuitAfterLoadingScreen()
	{
		CloseWindow();
		UIManager.topPanel.QuitHandler();
	}
	
	void ShowPlayButton()
	{
		if(!isShowWindow && !GameOverManager.buttonPlay.active)
			NGUITools.SetActive(GameOverManager.buttonPlay,true);
	}
}
