/*
 * Drives a side menu that slides in over the game-over screen. Its buttons open the profile, high
 * scores, missions, shop, credits, guide and new-story windows, or post to social networks. Every
 * button press goes through btnHandler, which first calls OpenMenu. OpenMenu toggles between open
 * and closed and records both slide positions when opening. The static isOpenSlideMenu flag holds
 * the state, and the sound and music checkboxes mirror the GameManager mute flags at start and on
 * each opening.
 */
using UnityEngine;

public class SlideMenu : MonoBehaviour
{
    public static bool isOpenSlideMenu = false;
    
    public HighScoresTable   highScores;
    public ProfileScreen     userProfile;
    public AcceptWindow      acceptWindow;
	public CreditsScreen     creditsScreen;
    public ResultsGameWindow resultWindow;
    public GuideScreen       guideScreen;
    public ShopWindow        shop;
    
    public UISlicedSprite bg;    
    public UICheckbox btnOpenClose;
    public UIAnchor topBtns;
    public UIAnchor bottomBtns;
	public UICheckbox btnMusic;
    public UICheckbox btnSound;	
    
    public GameObject btnPlay;
    private Vector3 closedPos  = Vector3.zero;
    private Vector3 showedPos  = Vector3.zero;
    private static System.Collections.Generic.Dictionary<string, int> hh;

    private void Awake()
    {
        
    }
    
    private void Start()
    {
		// Checkbox callbacks are bound by method name.
		btnMusic.functionName = "MuteMusic";
        btnSound.functionName = "MuteSound";
		
		if (!GameManager.isMuteMusic)
			btnMusic.isChecked = true;
		
        if (!GameManager.isMuteSound)
		{
            NGUITools.soundVolume = 100;
			btnSound.isChecked = true;
		}
        else
            NGUITools.soundVolume = 0;
		
    }
    
    // copy prefab
    public static GameObject InstantiateGameObject(GameObject prefub, Transform parent, string goName)
    {
        // Returns null when the prefab is missing. Local position and scale are copied after
        // parenting because setting the parent keeps the world transform, which would otherwise
        // shift them.
        if (prefub)
        {
            GameObject go = (GameObject)GameObject.Instantiate(prefub);
            go.name                  = goName;
            go.transform.parent      = parent;
            go.transform.localPosition = prefub.transform.localPosition;
            go.transform.localScale    = prefub.transform.localScale;
            return go;
        }
        return null;
    }
    
    public void ShowGuideScreen()
    {
        // The guide is loaded and created only the first time, sharing the high-scores tint; later
        // calls reuse it.
        if (guideScreen == null)
        {
            GameObject guideUI = (GameObject)Resources.Load("Prefabs/UI/screenGuide");
            if (guideUI)
            {
                GameObject go = InstantiateGameObject(guideUI, highScores.transform.parent, "GuideScreen");
                
                guideScreen = go.GetComponent<GuideScreen>();
                guideScreen.tintBg = highScores.tintBg;
                
                guideScreen.Activate();
            }
        }
        
        if (guideScreen != null)
        {
            guideScreen.ShowGuide();
        }
    }
	
    public void ShowShop()
    {
        shop.Show();
    }
    
    /// <summary>
    /// Creates a new missions screen on every call, and also shows the rank panel unless kid mode
    /// is active.
    /// </summary>
    public void ShowCurrentMissions()
    {
        GameObject res = (GameObject)Resources.Load("Prefabs/UI/screenCurrentMissions");
        if (res)
        {
            GameObject go = InstantiateGameObject(res, UIManager.screensParent, "screenCurrentMissions");
            
            CurrentMissionPanel missionScreen = go.GetComponent<CurrentMissionPanel>();
            missionScreen.tintBg = UIManager.tintbg;
            missionScreen.ShowCurrentMissions();
            
            if (!GameManager.isActiveKidMode)
            {
                UIManager.topPanel.startGameManager.rankPanel.ShowRankPanel(true);
            }
        }
    }
    
    private void btnHandler(GameObject sender)
    {
        // OpenMenu toggles, so pressing a button while the menu is open also starts closing it.
        OpenMenu();
        
        // The play button is hidden for every button except the two social posting ones.
        if (btnPlay.active && sender.name != "btnTwitter" && sender.name != "btnFacebook")
        {
            NGUITools.SetActive(btnPlay, false);
        }
        
        // Dispatch uses the sender's GameObject name, so a renamed button falls into the default
        // case and does nothing.
        switch (sender.name)
        {
            case "btnResult":
                resultWindow.ShowResultWindow(false, false);
                break;

            case "btnMissions":
                ShowCurrentMissions();
                break;

            case "btnHighscores":

                highScores.ShowTableData(false);
                break;

            case "btnProfile":

                userProfile.ShowProfile();
                break;
                
            case "btnTwitter":
                GameManager.socialNetworkManager.PostMessageToTwitter(false, GameManager.userData.IsShowEndComix());
                break;
				
			case "btnGadgetry":
				ShowShop();
            break;
                
            case "btnFacebook":
                GameManager.socialNetworkManager.PostImageToFaceBook(false, GameManager.userData.IsShowEndComix());
                break;
			
            case "btnNewstory":
                acceptWindow.ShowWindow();
                break;
				
			case "btnCredits":
				creditsScreen.ShowCredits();
			break;
				
			case "btnHelp":
				ShowGuideScreen();
			break;

            default:
                break;
        }
    }
    
    private void CheckSounds()
    {
        if (GameManager.isMuteSound)
            btnSound.isChecked = false;
        else
            btnSound.isChecked = true;
        
        if (GameManager.isMuteMusic)
            btnMusic.isChecked = false;
        else
            btnMusic.isChecked = true;
    }
    
    
    public void OpenMenu()
    {
        if (!isOpenSlideMenu)
        {
            UIManager.CheckFacebookAndTwitterForGift();
            isOpenSlideMenu = true;
            // The anchor is disabled so that it does not reposition the menu while the spring
            // moves it.
            GetComponent<UIAnchor>().enabled = false;
            // The open position is the current one moved left by the bg width minus 1: at x 500
            // with a 300-wide bg it becomes 201.
            showedPos = new Vector3(transform.localPosition.x - bg.transform.localScale.x + 1, transform.localPosition.y, transform.localPosition.z);
            // Taken before moving, so closing returns the menu to exactly where it stood.
            closedPos = transform.localPosition;
            SpringPosition.Begin(gameObject, showedPos, 23f);
            if (GameOverManager.isOpenRightPanel)
            {
                acceptWindow.screenGameOver.HideRightPanel();
            }
            
            acceptWindow.screenGameOver.EnableCollider(true);

            CheckSounds();
        }
        else
        {
            isOpenSlideMenu = false;
            SpringPosition.Begin(gameObject, closedPos, 20f);
            acceptWindow.screenGameOver.EnableCollider(false);
            btnOpenClose.isChecked = true;
        }
    }
    
    
    public void CloseTopMenu()
    {
    }
}
