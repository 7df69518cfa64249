/*
 * Top menu bar that registers itself as UIManager.topPanel when it starts. ShowTopMenu syncs the
 * music and sound checkboxes with the mute flags and shows the set of buttons that fits the
 * current game state. QuitHandler tears down a running game and returns to the start screen.
 * SetAnchorDevice picks anchor offsets from the screen width, and the Twitter and Facebook
 * handlers post through the social network manager.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuPanel : MonoBehaviour
{
    public GameOverManager startGameManager;
    public PauseScreen pauseScreen;
    public AcceptWindow acceptWindow;

    public float xPad;
    public float yPad;
    TweenPosition menuOnOff;
    public GameObject btnMenu;
    public GameObject btnQuit;
    public GameObject btnFB;
    public GameObject btnTwitter;
    public UICheckbox btnMusic;
    public UICheckbox btnSound;

    void Start()
    {
        UIManager.topPanel = this;
    }

    public void ShowTopMenu(bool hideMenu)
    {
        if (SlideMenu.isOpenSlideMenu)
        {
            btnMenu.GetComponent<SlideMenu>().OpenMenu();
        }

        // A checked box means the channel is not muted.
        if (GameManager.isMuteSound)
            btnSound.isChecked = false;
        else
            btnSound.isChecked = true;

        if (GameManager.isMuteMusic)
            btnMusic.isChecked = false;
        else
            btnMusic.isChecked = true;

        // With hideMenu true: paused in a started game shows quit, music and sound; a started game
        // that is not paused hides all four; a game that has not started leaves the buttons
        // unchanged. With hideMenu false, only a game that has not started shows the menu button;
        // every other case hides all four.
        if (hideMenu)
        {
            if (pauseScreen.playGameScreen.isPause && GameOverManager.isGameStarted)
            {
                NGUITools.SetActive(btnMenu, false);
                NGUITools.SetActive(btnQuit.gameObject, true);
                NGUITools.SetActive(btnMusic.gameObject, true);
                NGUITools.SetActive(btnSound.gameObject, true);
            }
            else if (GameOverManager.isGameStarted)
            {
                NGUITools.SetActive(btnMenu, false);
                NGUITools.SetActive(btnQuit.gameObject, false);
                NGUITools.SetActive(btnMusic.gameObject, false);
                NGUITools.SetActive(btnSound.gameObject, false);
            }
        }
        else
        {
            if (!GameOverManager.isGameStarted)
            {
                NGUITools.SetActive(btnMenu, true);
                NGUITools.SetActive(btnQuit.gameObject, false);
                NGUITools.SetActive(btnMusic.gameObject, false);
                NGUITools.SetActive(btnSound.gameObject, false);
            }
            else if (!GameOverManager.isGameStarted && !pauseScreen.playGameScreen.isPause)
            {
                NGUITools.SetActive(btnMenu, false);
                NGUITools.SetActive(btnQuit.gameObject, false);
                NGUITools.SetActive(btnMusic.gameObject, false);
                NGUITools.SetActive(btnSound.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(btnMenu, false);
                NGUITools.SetActive(btnQuit.gameObject, false);
                NGUITools.SetActive(btnMusic.gameObject, false);
                NGUITools.SetActive(btnSound.gameObject, false);
            }
        }
    }

    public void AcceptQuit()
    {
        acceptWindow.ShowWindow();
    }

    public void QuitHandler()
    {
        NGUITools.SetActive(startGameManager.dynamBg, true);
        // The flag is cleared before ShowTopMenu(false), so that call takes the not-started branch
        // and shows the menu button.
        GameOverManager.isGameStarted = false;
        ShowTopMenu(false);
        NGUITools.SetActive(startGameManager.gamePlayScreen.gameObject, false);
        startGameManager.gamePlayScreen.helpTip.ShowHelp(false, false, string.Empty);
        pauseScreen.removeTint();
        // Clears the mission rows held by the CurrentMissionPanel on the pause screen.
        pauseScreen.GetComponent<CurrentMissionPanel>().DeleteMission();
        pauseScreen.ShowHidePauseScreen();
        startGameManager.gameManager.DestroyGame();
        GameManager.musicManager.PlayMusic(GameManager.musicManager.soundData.menuMusic, false);
        GameManager.musicManager.PlayNoise(GameManager.musicManager.soundData.menuNoise, false);
        startGameManager.cashIdea.text = GameManager.userData.thoughts.ToString();
        startGameManager.cashIdea.cachedTransform.parent.gameObject.SetActiveRecursively(false);
        startGameManager.EnableGameOver(true);
        GameManager.currentScreen = GameManager.UIScreenType.ScreenStartGame;
        startGameManager.CheckBoughtFeature();
        pauseScreen.playGameScreen.missionTip.gameObject.SetActiveRecursively(false);
        UIManager.loadingScreen.Hide(true, null, string.Empty);
        // Restores normal time scale as the last step of quitting.
        Time.timeScale = 1f;
    }

    public void SetAnchorDevice()
    {
        UIAnchor anchor = this.gameObject.GetComponent<UIAnchor>();

        // Widths strictly between 1024 and 2048 change only y and depth, so 1536 keeps its x
        // offset. Below 1024 x is -0.22 and y -0.035. Exactly 1024 gives x -0.23 and y -0.03. At
        // 2048 and above all three values are set.
        if (Screen.width > 1024 && Screen.width < 2048)
        {
            anchor.relativeOffset.y = -0.03f;
            anchor.depthOffset = -0.004f;
        }
        else if (Screen.width < 1024)
        {
            anchor.relativeOffset.x = -0.22f;
            anchor.relativeOffset.y = -0.035f;
        }
        else if (Screen.width == 1024)
        {
            anchor.relativeOffset.x = -0.23f;
            anchor.relativeOffset.y = -0.03f;
        }
        else if (Screen.width >= 2048)
        {
            anchor.relativeOffset.x = -0.22f;
            anchor.relativeOffset.y = -0.034f;
            anchor.depthOffset = -0.004f;
        }
    }

    private void OnBtnTwitter()
    {
        // Passes whether the end comic should be shown, as reported by the user data.
        GameManager.socialNetworkManager.PostMessageToTwitter(true, GameManager.userData.IsShowEndComix());
    }

    private void OnBtnFB()
    {
        GameManager.socialNetworkManager.PostImageToFaceBook(true, GameManager.userData.IsShowEndComix());
    }
}
