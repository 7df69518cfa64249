/*
 * Runs the pause panel: ShowHidePauseScreen springs it between showPos and hidePos. DisableScreen
 * either deactivates the panel when it is hidden or slides the Facebook and Twitter buttons in
 * beside it. Resume and Retry both go through PrevButtonsAction, which clears the tint, hides the
 * panel, calls DeleteMission on CurrentMissionPanel and unpauses PlayGameScreen. Retry does this
 * behind the loading screen before restarting the game.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    #region Varibles
	
	public PlayGameScreen playGameScreen;
    public GameManager gameManager;
    public UISlicedSprite tintBg;
	
	public Transform btnFB;
	public Transform btnTW;
	
	public UILabel lblFBGift;
	public UILabel lblTWGift;
	
	bool _isFirst = true;
	
	public UISlicedSprite bg;
	
	public Vector3 showPos, hidePos;
	
	/// <summary>
	/// Button target positions; Vector3.zero means they have not been computed yet.
	/// </summary>
	Vector3 _vFbPos = Vector3.zero;
    Vector3 _vTwPos = Vector3.zero;
	
	public bool isShowPauseScreen = false;
	
	#endregion

	#region Methods
	
	void Start()
	{
        _isFirst = true;
		EnablePauseScreen(false);
	}

	public void EnablePauseScreen(bool yes)
    {
        if (this.gameObject.active != yes)
        {
            NGUITools.SetActive(gameObject, yes);
			if (yes)
			{
				// The social buttons start hidden each time the panel is enabled and reappear only
				// through ShowSocBtns.
				btnFB.gameObject.SetActiveRecursively(false);
				btnTW.gameObject.SetActiveRecursively(false);
			}
        }		
	}
	
	void PrevButtonsAction()
	{
		removeTint();
		// ShowHidePauseScreen toggles, so this hides the panel when it is shown.
		ShowHidePauseScreen();
		gameObject.GetComponent<CurrentMissionPanel>().DeleteMission();
		playGameScreen.Paused(false);
	}
	
	public void Resume()
	{
		PrevButtonsAction();
		
		Game.player.PlayCurrentVehicleEmbient();
		Game.player.PlayCurrentVehicleGroundSound();
		
	}

	public void Retry()
	{
		// The loading screen calls OnRetryShowBlackScreen by name, and that method hides the
		// loading screen once the restart is done.
		UIManager.loadingScreen.Show(true, gameObject,"OnRetryShowBlackScreen");
	}

    void OnRetryShowBlackScreen()
    {	
	
		PrevButtonsAction();
		gameManager.RestartGame();
        playGameScreen.ResetUIPanels();


        UIManager.loadingScreen.Hide(true, null, string.Empty);
	}
		
	void buttonHandler(GameObject sender)
    {
        // Buttons are matched by exact object name, so "btnRezume" must match the button's name as
        // spelled.
        if (sender.name == "btnRezume")
        {
            Resume();
        }
        if (sender.name == "btnRetry")
        {
            Retry();
        }
    }
	
	public void removeTint()
    {
        if (tintBg.enabled) tintBg.enabled = false;

        tintBg.transform.localPosition = new Vector3(0, 0, 0);
		tintBg.transform.localScale = new Vector3(0, 0, 0);
		
    }
	public void ShowHidePauseScreen()
	{
		if(!isShowPauseScreen)
        {
			Game.TriggerPlayerOpenMenu("pausen");
            isShowPauseScreen = true;
            // On every showing after the first, the social buttons are moved back below the screen
            // so they can slide in again.
            if(!_isFirst)
				SetDefaultSocialPositions();
            EnablePauseScreen(true);
            SpringPosition.Begin(gameObject, showPos, 33f);
        }
        else
        {
            isShowPauseScreen = false;
            SpringPosition.Begin(gameObject, hidePos, 33f);
        }
		
	}
	
	void SetDefaultSocialPositions()
	{		
        if (_vFbPos != Vector3.zero)
            btnFB.localPosition = _vFbPos - new Vector3( 0, Screen.height, 0);
        if (_vTwPos != Vector3.zero)
            btnTW.localPosition = _vTwPos - new Vector3( 0, Screen.height, 0);
	}
	
	void SetSpringPosiotionTargets()
	{
        if (_vFbPos == Vector3.zero || _vTwPos == Vector3.zero)
        {
            // Targets are computed once from the panel position and bg size: a panel at the origin
            // with bg 400x300 gives Facebook at (-274, 52) and Twitter at (-274, -76).
            _vFbPos = new Vector3(transform.localPosition.x - bg.cachedTransform.localScale.x/2 - 54 - 20, transform.localPosition.y + bg.cachedTransform.localScale.y/2 - 108 + 10, 0);
            _vTwPos = new Vector3(transform.localPosition.x - bg.cachedTransform.localScale.x / 2 - 54 - 20, transform.localPosition.y + bg.cachedTransform.localScale.y/2 - 108 - 108 - 10, 0);
        }
	}
	
	void ShowSocBtns()
	{		
        SetSpringPosiotionTargets();
        
		if (_isFirst)
        {
            SetDefaultSocialPositions();
			_isFirst = false;
		}
        SetDefaultSocialPositions();
		btnFB.gameObject.SetActiveRecursively(true);
		btnTW.gameObject.SetActiveRecursively(true);
		UIManager.CheckFacebookAndTwitterForGift();
		SpringPosition.Begin(btnFB.gameObject, _vFbPos, 34f);
		
		SpringPosition.Begin(btnTW.gameObject, _vTwPos, 34f);
	
	}
	
	void DisableScreen()
	{
		if(!isShowPauseScreen)
		{
			EnablePauseScreen(false);
		}
		else
		{
			ShowSocBtns();
		}
	}
	
	void OnBtnFB()
    {
        GameManager.socialNetworkManager.PostImageToFaceBook(true, false);
    }
	
	void OnBtnTwitter()
    {
        GameManager.socialNetworkManager.PostMessageToTwitter(true, false);
    }

    #endregion
}
