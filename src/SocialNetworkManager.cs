using UnityEngine;
using System.IO;

/// <summary>
/// Менеджер социальных сетей.
/// </summary>
public class SocialNetworkManager : BaseGameLogicManager
{
    public static SocialProgressDialog currentSocialProgressDialog;
    //Расстояние, пройденное в последней поездке.
    public static float lastTravelDistance = 0;

    private bool _isTakeScreenShot;
    private bool _canUserUseFacebookComposer;
    private bool _canUseTweetSheet;
    private bool _isPostFacebookMessage;
    private bool _isPostTwitterMessage;
    private bool _isCompleteGame;
    private bool _toFaceBook;
    private bool _toTwitter;
    
    private string _postText = string.Empty;
    private string _pathToImage = string.Empty;

    private string _appLink = "http://app.example/docndog";
    
    private void SaveDefaultScreenShotIfNeeded()
    {
        Texture2D tex;
        byte[] bytes;
        
        tex = (Texture2D)Resources.Load("Textures/defaultScreenShot");
        
        if (tex != null && File.Exists(GetFilePath()) == false)
        {
            if (Directory.Exists(GetDataPath()) == false)
            {
                Directory.CreateDirectory(GetDataPath());
            }
            
            bytes = tex.EncodeToPNG();
            
            File.WriteAllBytes(GetFilePath(), bytes);
            Resources.UnloadAsset(tex);
        }
    }
    
    public override void Activate()
    {
        base.Activate();
        
        lastTravelDistance = 0;
		
        _isTakeScreenShot = false;
        _isPostFacebookMessage = false;
        _isPostTwitterMessage = false;
        _toFaceBook = false;
        _toTwitter = false;
        
        #region Facebook
        FacebookManager.preLoginSucceededEvent += facebookInitializedEvent;
        FacebookManager.loginSucceededEvent    += facebookLogin;
        FacebookManager.loginFailedEvent       += facebookLoginFailed;
        FacebookManager.facebookReauthorizationWithPublishPermissionsFailedEvent += facebookReauthorizationWithPublishPermissionsFailedEvent;
        FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent += facebookReauthorizationWithPublishPermissionsSucceededEvent;
        FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
        #endregion
        
        #region Twitter
        TwitterAndroidManager.loginDidSucceedEvent += twitterAndroidLoginDidSucceedEvent;
        TwitterAndroidManager.loginDidFailEvent += twitterAndroidLoginDidFailEvent;
        TwitterAndroidManager.requestSucceededEvent += twitterAndroidRequestSucceededEvent;
        TwitterAndroidManager.requestFailedEvent += twitterAndroidRequestFailedEvent;
        TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;
        #endregion
        
        _canUseTweetSheet = false;
        _canUserUseFacebookComposer = false;
        SaveDefaultScreenShotIfNeeded();

    }
    /// <summary>
    /// Возвращает путь для сохранения screenshot.
    /// </summary>
    /// <returns>
    /// The data path.
    /// </returns>
    public static string GetDataPath()
    {
        return string.Format("{0}/{1}", GameManager.GetDataPath(), "Screenshot");
    }
    
    /// <summary>
    /// Возвращает путь для файла последнего сохранения.
    /// </summary>
    /// <returns>
    /// The file path.
    /// </returns>
    
    public static string GetFilePath()
    {
        return string.Format("{0}/{1}", GetDataPath(), "lastScreenshot.png");

    }
    
    /// <summary>
    /// Сделать скриншот.
    /// </summary>
    public void TakeScreenshot()
    {
        _isTakeScreenShot = true;
    }
    
    /// <summary>
    /// Делаем скриншот.
    /// </summary>
    private void LateUpdate()
    {
        if (_isTakeScreenShot == true)
        {
            _isTakeScreenShot = false;
            
            if (Directory.Exists(GetDataPath()) == false)
            {
                Directory.CreateDirectory(GetDataPath());
            }
            
            Texture2D screenShot;
            int currentWidth = Screen.width;
            int currendHeight = Screen.height;
            
            if (currentWidth == 2048) 
            {
                currentWidth = 1024;
                currendHeight = 768;
            }
            
            RenderTexture rt = new RenderTexture(currentWidth, currendHeight, 32);
            Camera.mainCamera.targetTexture = rt;
            screenShot = new Texture2D(currentWidth, currendHeight, TextureFormat.ARGB32, false);
			
            Camera.mainCamera.Render();
			
            RenderTexture.active = rt;
            
            screenShot.ReadPixels(new Rect(0,0, currentWidth, currendHeight), 0,0);
			
            RenderTexture.active = null;
            Camera.mainCamera.targetTexture = null;
            GameObject.Destroy(rt);
			
            byte[] bytes;
            bytes = screenShot.EncodeToPNG();
            File.WriteAllBytes(GetFilePath(), bytes);
            
            PostScreenshotToSocialNetwork();
        }
	
    }
 
    public void PostScreenshotToSocialNetwork()
    {
        _pathToImage = GetFilePath();
        
        if (File.Exists(_pathToImage) == false)
        {
            _pathToImage = null;
        }
        
        Debug.Log(_pathToImage);
        
        _postText = Localization.instance.Get("msgDefaultSocialMessage");
        
        if (lastTravelDistance > 0)
        {
            int distanceValue;
            distanceValue = (int)lastTravelDistance;
            
            _postText = string.Format(
                Localization.instance.Get(_isCompleteGame == true 
                    ? "msgTripCompleteGameSocialMessage" 
                    : "msgTripSocialMessage"), distanceValue.ToString());
        }
        
        if (_toTwitter == true)
        {
            _toTwitter = false;
            _toFaceBook = false;
            
            _postText += "\r\n\r\n #DocAndDog #MobileGames";
#if UNITY_ANDROID
			_postText += " #Android";
#elif UNITY_IPHONE 
			_postText += " #iPhone";
#endif
            
            //Twitter
            if (_canUseTweetSheet == false)
            {
                UIManager.CreateAndShowSocialProgressDialog(null, null, null);
                TwitterAndroid.init("YOUR_TWITTER_API_KEY", "YOUR_TWITTER_SECRET_KEY");
            }

        }
        
        if (_toFaceBook == true)
        {
            _toTwitter = false;
            _toFaceBook = false;
            
            if (_canUserUseFacebookComposer == false)
            {
                UIManager.CreateAndShowSocialProgressDialog(null, null, null);

                //Facebook
                FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
                
                bool isSessionValid;
                
                isSessionValid = FacebookAndroid.isSessionValid();
                
                if (isSessionValid == true)
                {
                    ImediatlyPostImageToFaceBook();
                }
                else
                {
                    _isPostFacebookMessage = true;
                    string[] permissions = new string[] { "email", "user_games_activity", "publish_actions", "publish_stream" };
                    FacebookAndroid.loginWithRequestedPermissions(permissions);
                }
            }
        }
    }
    
    private int AddGift(bool toFacebook)
    {
        int result = 0;
        
        string key = toFacebook ? "isGetFaceBookGift" : "isGetTwitterGift";
        string dateKey = toFacebook ? "next-facebook-post-date" : "next-twitter-post-date";
        
        int firstPost = PlayerPrefs.GetInt(key, 0);
        
        if (firstPost == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            result = 500;
        }
        else
        {
            int lastGiftDate = PlayerPrefs.GetInt(dateKey, 0);
            
            //Был перевал не одни сутки.
            if (RateAppManager.GetUnixTime() >= lastGiftDate)
            {
                result = 250;
            }
        }
        
        if (result > 0)
        {
            PlayerPrefs.SetInt(dateKey, RateAppManager.GetUnixTime() + 86400); //Количество секунд в сутках.
            Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, result);
        }
        
        UIManager.CheckFacebookAndTwitterForGift();
        
        return result;
    }
    
    private void ImediatlyPostImageToFaceBook()
    {
        _isPostFacebookMessage = false;

        if (_pathToImage != null && File.Exists(_pathToImage) == true)
        {
             byte[] bytes;
			
			bytes = File.ReadAllBytes(_pathToImage);			
			Facebook.instance.postImage(bytes, _postText + "\r\n" + _appLink, completionHandler);
        }
        else
        {
            Facebook.instance.postMessage(_postText + "\r\n" + _appLink, completionHandler);
        }
    }
    
    private bool CheckPublicPermissions()
    {
        return false;
    }


    
    #region Facebook Events

    private void facebookComposerCompletedEvent(bool isComplete)
    {
    }

    private void facebookInitializedEvent()
    {
        Debug.Log("facebookInitializedEvent");
    }

    private void facebookLogin()
    {
        Debug.Log("Successfully logged in to Facebook");
        ImediatlyPostImageToFaceBook();
    }
    
    void facebookReauthorizationWithPublishPermissionsSucceededEvent ()
    {
        Debug.Log("facebookReauthorizationWithPublishPermissionsSucceededEvent");
        if (_isPostFacebookMessage == true)
        {
            ImediatlyPostImageToFaceBook();
        }
    }

    void facebookLoginFailed(string error)
    {
        Debug.Log("facebookLoginFailed: " + error);
        
        if (currentSocialProgressDialog != null)
        {
            currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgFacebookLoginFailed"));
        }
    }
    
    void facebookReauthorizationWithPublishPermissionsFailedEvent(string error)
    {
        Debug.Log("facebookReauthorizationWithPublishPermissionsFailedEvent: " + error);
        
        if (currentSocialProgressDialog != null)
        {
            currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgFacebookLoginFailed"));
        }
    }
    
    #endregion

    #region Twitter Events
    
    private void ImidiatlyPostTwitterMessage()
    {
        TwitterAndroid.postUpdate(_postText + "\r\n\r\n" + _appLink);
    }
    
    private void tweetSheetCompletedEvent(bool isComplete)
    {
        Debug.Log("tweetSheetCompletedEvent:" + isComplete.ToString());
        if (isComplete == true)
        {
            int giftScores;
            
            giftScores = AddGift(false);
            
            if (giftScores > 0)
            {
                UIManager.CreateAndShowSocialProgressDialog(string.Format(Localization.instance.Get("msgSocialNetworkPost"), giftScores.ToString(), Localization.instance.Get("msgTwitter")), Localization.instance.Get("btnOk"), Localization.instance.Get("lblGift"));
            }
        }
    }
    
    private void twitterLogin()
    {
        Debug.Log("Successfully logged in to Twitter");
        
        if (_isPostTwitterMessage == true)
        {
            _isPostTwitterMessage = false;
            ImidiatlyPostTwitterMessage();
        }
    }
    
    void twitterLoginFailed(string error)
    {
        Debug.Log("twitterLoginFailed: " + error);
        if (currentSocialProgressDialog != null)
        {
            currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgTwitterPostFailed"));
        }
    }
    
    void twitterPostSucceeded()
    {
        int giftScores;
        
        giftScores = AddGift(false);
        
        if (giftScores > 0)
        {
            currentSocialProgressDialog.ShowEndDialog(string.Format(Localization.instance.Get("msgSocialNetworkPost"), giftScores.ToString(), Localization.instance.Get("msgTwitter")));
        }
        else
		{
			currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgMessagePosted"));
		}
        
        Game.TriggerPlayerPostToTwitter();
    }
    
    void twitterPostFailed(string error)
    {
        Debug.Log("twitterPostFailed: " + error);
        
        currentSocialProgressDialog.ShowEndDialog("Twitter post failed");
    }
    
    private void twitterInitializedEvent()
    {
        Debug.Log("twitterInitializedEvent");
        
        bool isLoggedIn = TwitterAndroid.isLoggedIn();
        
        if (isLoggedIn == true)
        {
            ImidiatlyPostTwitterMessage();
        }
        else
        {
            _isPostTwitterMessage = true;
            TwitterAndroid.showLoginDialog();
        }
    }
    
    private void twitterAndroidLoginDidSucceedEvent(string error)
    {
        Debug.Log("Successfully logged in to Twitter: " + error);
        
        if (_isPostTwitterMessage == true)
        {
            _isPostTwitterMessage = false;
            
            TwitterAndroid.postUpdate(_postText + "\r\n\r\n" + _appLink);
        }
    }
    
    private void twitterAndroidLoginDidFailEvent(string error)
    {
        Debug.Log("twitterAndroidLoginDidFailEvent: " + error);
        
        if (currentSocialProgressDialog != null)
        {
            currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgTwitterPostFailed"));
        }
    }
    
    private void twitterAndroidRequestSucceededEvent(object obj)
    {
        Debug.Log(obj.ToString());
        
		int giftScores;
        
        giftScores = AddGift(false);
        
        if (giftScores > 0)
        {
            currentSocialProgressDialog.ShowEndDialog(string.Format(Localization.instance.Get("msgSocialNetworkPost"), giftScores.ToString(), Localization.instance.Get("msgTwitter")));
        }
        else
		{
			currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgMessagePosted"));
		}
        
        Game.TriggerPlayerPostToTwitter();
    }
    
    private void twitterAndroidRequestFailedEvent(string error)
    {
        Debug.Log("twitterAndroidRequestFailedEvent: " + error);
        
        if (currentSocialProgressDialog != null)
        {
            currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgTwitterPostFailed"));
        }
    }
    
    #endregion

    #region FaceBook Post
    
    private void completionHandler(string error, object result)
    {
        Debug.Log(error);
        
        if (currentSocialProgressDialog != null)
        {
            if (error != null)
            {
                currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgFacebookPostFailed"));
            }
            else
            {
                Game.TriggerPlayerPostToFacebook();
                
                int giftScores;
            
                giftScores = AddGift(true);
                
                if (giftScores > 0)
                {
                    currentSocialProgressDialog.ShowEndDialog(string.Format(Localization.instance.Get("msgSocialNetworkPost"), giftScores.ToString(), Localization.instance.Get("msgFacebook")));
                }
                else
				{
				    currentSocialProgressDialog.ShowEndDialog(Localization.instance.Get("msgMessagePosted"));
				}
            }
        }
    }
    
    #endregion
    
    public void PostImageToFaceBook(bool isTakeScreenShot, bool isCompleteGame)
    {
        _toFaceBook = true;
        _isCompleteGame = isCompleteGame;
        if (isTakeScreenShot == false)
        {
            PostScreenshotToSocialNetwork();
        }
        else
        {
            TakeScreenshot();
        }
    }
    
    public void PostMessageToTwitter(bool isTakeScreenShot, bool isCompleteGame)
    {
        _toTwitter = true;
        _isCompleteGame = isCompleteGame;
        if (isTakeScreenShot == false)
        {
            PostScreenshotToSocialNetwork();
        }
        else
        {
            TakeScreenshot();
        }
    }
    
    public static void FacebookLogout()
    {
        FacebookAndroid.logout();
    }
}
