/*
 * Static hub for the UI that holds scene references, loads screen prefabs from Resources and
 * instantiates them under screensParent. Before showing a dialog, it hands the dialog the shared
 * tintbg. Shop screens come from Resource entries that cache their loaded prefab, while dialogs
 * are loaded by path on every call. CheckFacebookAndTwitterForGift reads the saved social gift
 * state and updates the gift labels on the start or pause screen.
 */
using UnityEngine;
using System.IO;

public static class UIManager {
	public static Transform screensParent;
    public static UISlicedSprite tintbg;  
    public static LoadingScreen loadingScreen;
    public static MenuPanel topPanel;
    public static UILabel facebookGiftLbl;
    public static UILabel twitterGiftLbl;    
    public static UIVideoPlayer videoPlayer = null;

    /// <summary>
    /// Each Resource caches its prefab after the first load, so reopening the same shop skips
    /// Resources.Load.
    /// </summary>
    public static Resource IdeasShop = new Resource("Prefabs/UI/IdeasShop");
    public static Resource BoostShop = new Resource("Prefabs/UI/BoostsShop");    
    public static Resource GadgetryShop = new Resource("Prefabs/UI/GadgetryShopScreen");    
    public static Resource videoPlayerPrefub = new Resource("Prefabs/UI/videoPlayer");
	
	
    /// <summary>
    /// Returns null when the prefab cannot be loaded; the instance is named after the path's last
    /// segment, for example BoostsShop.
    /// </summary>
    private static GameObject CreateAndShowScreen(Resource resource)
    {
        if (!resource.prefab) resource.prefab = Resources.Load(resource.Name) as GameObject;
        if (resource.prefab) 
        {
            return GameManager.InstantiateGameObject(resource.prefab, screensParent, Path.GetFileName(resource.Name));
        }
        return null;        
        
    }
    
    /// <summary>
    /// Loads from Prefabs/UI/ on every call without caching, and names the instance after the given
    /// prefab name.
    /// </summary>
    private static GameObject CreateAndShowScreen(string prefubName)
    {
        GameObject obj = (GameObject)Resources.Load("Prefabs/UI/" + prefubName);
        if (obj != null)
        {
            return GameManager.InstantiateGameObject(obj, screensParent, prefubName);
        }
        return null;
    }

    public static UIVideoPlayer CreateAndShowPlayVideoScreen()
    {
        // An existing player is returned as is; UIVideoPlayer clears this field when it destroys
        // itself after playback.
        if (videoPlayer != null)
        {
            return videoPlayer;
        }
        GameObject gameObj = CreateAndShowScreen(videoPlayerPrefub);
        return gameObj.GetComponent<UIVideoPlayer>();      
    }

    public static void CreateAndShowRateDialogScreen()
    {
        GameObject gameObj = CreateAndShowScreen("screenRateDialog");
        if (gameObj != null)
        {
            RateDialog script = gameObj.GetComponent<RateDialog>();
            script.tintbg = UIManager.tintbg;
            script.ShowRateDialog();
        }
    }
    
    
    public static void CreateAndShowBuyNoticeDialog(BoostShopData.ShopItem boost)
    {
        GameObject gameObj = CreateAndShowScreen("BuyNotice");
        if (gameObj != null)
        {
            NoticeBoostsShop script = gameObj.GetComponent<NoticeBoostsShop>();
            script.tintbg = UIManager.tintbg;
            script.ShowWindow(boost);
        }
    }
	
	
	public static SocialProgressDialog CreateAndShowSocialProgressDialog(string message, string btnMessage, string ttlMessage)
	{
        SocialProgressDialog script = null;
        GameObject obj = (GameObject)Resources.Load("Prefabs/UI/screenSocialProgress");
        if (obj)
        {
            GameObject gameObj = GameManager.InstantiateGameObject(obj, screensParent, "screenSocialProgress");
            script = gameObj.GetComponent<SocialProgressDialog>();
            // Show reads tintbg, so tintbg must be assigned before either Show variant runs.
            script.tintbg = UIManager.tintbg;
			// A null message selects the default connecting text; otherwise the caller's message,
			// button text and title are used.
			if(message == null)
			{
				script.ShowWithDefaultMessage();
			}
			else
			{
				script.ShowWithCustomMessage(message, btnMessage, ttlMessage);
			}
        }		
		// Stays null when the prefab fails to load, so callers must check it.
		return script;
	}
	
	public static StoreKidProgressDialog CreateAndShowStoreKidProgressDialog()
	{
        StoreKidProgressDialog script = null;
        GameObject obj = (GameObject)Resources.Load("Prefabs/UI/screenStoreKidProgress");
        if (obj)
        {
            GameObject gameObj = GameManager.InstantiateGameObject(obj, screensParent, "screenStoreKidProgress");
            script = gameObj.GetComponent<StoreKidProgressDialog>();
            script.tintbg = UIManager.tintbg;			
			script.Show();
        }		
		return script;
	}
    
    
    public static T ShowShopScreen<T>(Resource resource, ShopBase rootShop) where T : ShopBase
    {
        GameObject gameObj = CreateAndShowScreen(resource);
        if (gameObj != null)
        {
            T script = gameObj.GetComponent<T>();
            script.rootShop = rootShop;
            script.prefab = resource.prefab;
            // The local position is set last, so the prefab's offset relative to screensParent is
            // what remains.
            script.transform.position = resource.prefab.transform.position;
            script.transform.localPosition = resource.prefab.transform.localPosition;
            script.Show();
            return script;
        }
        return null;
    }
		
	/// <summary>
	/// A gift is offered when it was never received or when its next-post time, a Unix time stored
	/// in PlayerPrefs, has passed. For example, a gift received before with a next time of 1000
	/// while the clock reads 900 hides the label and shows +250. A gift never received shows +500.
	/// </summary>
	public static void CheckFacebookAndTwitterForGift()
	{
		int isReceivedFacebook = PlayerPrefs.GetInt("isGetFaceBookGift", 0);
		int isReceivedTwitter = PlayerPrefs.GetInt("isGetTwitterGift", 0);
		
		int timerFacebook = PlayerPrefs.GetInt("next-facebook-post-date", 0);
		int timerTwitter = PlayerPrefs.GetInt("next-twitter-post-date", 0);		
		
		bool isFacebook = (isReceivedFacebook == 0) || (timerFacebook <= RateAppManager.GetUnixTime());
		bool isTwitter =  (isReceivedTwitter == 0) || (timerTwitter <= RateAppManager.GetUnixTime());
				
		// Only the start-game and pause screens are updated; on any other screen nothing changes.
		if(GameManager.currentScreen == GameManager.UIScreenType.ScreenStartGame)
		{				
			if(isFacebook == false && facebookGiftLbl != null)
			{
				facebookGiftLbl.gameObject.SetActiveRecursively(false);
			}			
			if(isTwitter == false && twitterGiftLbl != null)
			{
				twitterGiftLbl.gameObject.SetActiveRecursively(false);
			}
			
			// These lines skip labels that are null, like the hide checks above.
			if (facebookGiftLbl != null) facebookGiftLbl.text = (isReceivedFacebook == 0) ? "+500" : "+250";
			if (twitterGiftLbl != null) twitterGiftLbl.text = (isReceivedTwitter == 0) ? "+500" : "+250";						
			
			// topPanel and its startGameManager are read without a null check, so they must be set
			// while the start screen is current.
			ResultsGameWindow resultWindow = topPanel.startGameManager.resultWindow;
			if (resultWindow  != null && resultWindow.gameObject.active)
			{
				// Labels are only hidden here, never shown again, so a gift that becomes available
				// does not reappear through this method.
				if(resultWindow.lblGiftFB.gameObject.active && isFacebook == false)
				{										
					resultWindow.lblGiftFB.gameObject.SetActiveRecursively(false);
				}	
				if(resultWindow.lblGiftTW.gameObject.active && isTwitter == false)
				{						
					resultWindow.lblGiftTW.gameObject.SetActiveRecursively(false);
				}
				
				resultWindow.lblGiftFB.text = (isReceivedFacebook == 0) ? "+500" : "+250";
				resultWindow.lblGiftTW.text = (isReceivedTwitter == 0) ? "+500" : "+250";
			}
		}
		else
		if(GameManager.currentScreen == GameManager.UIScreenType.ScreenPause)
		{
			// This chain from topPanel to pauseScreen is also read without null checks.
			PauseScreen pauseWindow = topPanel.startGameManager.pauseButton.playGameScreen.pauseScreen;
			if (pauseWindow != null && pauseWindow.gameObject.active)
			{
				if(pauseWindow.lblFBGift.gameObject.active && isFacebook == false)
				{														
					pauseWindow.lblFBGift.gameObject.SetActiveRecursively(false);
				}	
				if(pauseWindow.lblTWGift.gameObject.active && isTwitter == false)
				{						
					pauseWindow.lblTWGift.gameObject.SetActiveRecursively(false);
				}
				
				pauseWindow.lblFBGift.text = (isReceivedFacebook == 0) ? "+500" : "+250";
				pauseWindow.lblTWGift.text = (isReceivedTwitter == 0) ? "+500" : "+250";
			}
		}		
	}
	
	/// <summary>
	/// Pairs a Resources path with its lazily loaded prefab; Name is fixed at construction.
	/// </summary>
	public sealed class Resource 
	{
		public readonly string Name;
		public GameObject prefab;
		public Resource(string name) 
		{
			this.Name = name;
		}
	}
}
