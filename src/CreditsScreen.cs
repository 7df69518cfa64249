/*
 * Shows and hides a credits panel over a dimming tint. Start saves the clip range and grid
 * position that CloseCredits restores, and LateUpdate hides the panel once at the start.
 * ShowCredits routes Escape to CloseCredits, scales the clip range by the window aspect, stretches
 * the tint over the screen and springs the panel into view. CloseCredits undoes each of these
 * steps and springs the panel down off screen.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
	public UISlicedSprite tintbg;
	public float widePad;
	public UIPanel clipPanel;
	public UIResizeByScreen resizedScreen;
	public SpringPosition springPosition;
	
	Vector4 clipArea;
	Vector3 startPosGrid;
	bool isShowScreen;
	
	bool _isActivate;
	
	void Start()
	{
        _isActivate = false;
		UIManager.tintbg = tintbg;
		clipArea = clipPanel.clipRange;
		startPosGrid = resizedScreen.gameObject.transform.localPosition;
	}

    public void EnableCredits(bool yes)
    {
        if (gameObject.active != yes)
        {
            NGUITools.SetActive(gameObject, yes);
        }
    }

    /// <summary>
    /// The panel is deactivated only in the first LateUpdate, after Start has run on the active
    /// object and captured clipArea and startPosGrid.
    /// </summary>
    void LateUpdate()
    {
        if (!_isActivate)
        {
            EnableCredits(false);
            _isActivate = true;
        }
    }

	public void ShowCredits()
	{
		GameManager.onPressEscapeBtn = CloseCredits;
        Game.TriggerPlayerOpenMenu("credits");
		isShowScreen = true;
		EnableCredits(true);
		
		// This and the clip scaling below work from the current values. Calling ShowCredits twice
		// without CloseCredits in between compounds both.
		resizedScreen.gameObject.transform.localPosition = new Vector3(0, resizedScreen.gameObject.transform.localPosition.y*resizedScreen.gameObject.transform.localScale.y, 0);
		
		Vector2 aspect = UIResizeByScreen.GetWindowAspect(false);
		
		// For example, an aspect of (1.25, 1) widens a clip width of 1000 to 1250.
		clipPanel.clipRange = new Vector4(clipPanel.clipRange.x, clipPanel.clipRange.y, clipPanel.clipRange.z*aspect.x, clipPanel.clipRange.w*aspect.y);
		
		if(!tintbg.enabled)
        {
            tintbg.enabled = true;
        }
        tintbg.transform.localPosition = new Vector3(0,0,-50);
		// widePad adds a margin so the tint still covers the screen edges.
		tintbg.transform.localScale = new Vector3(Screen.width + widePad, Screen.height + widePad, 1);
		
		SpringPosition.Begin(gameObject, new Vector3(0,0,-51), 45);
	}
	
	public void CloseCredits()
	{
		GameManager.onPressEscapeBtn = null;
		if(isShowScreen)
		{
			isShowScreen = false;
		}
		
		clipPanel.clipRange = clipArea;
		clipPanel.transform.localPosition = new Vector3(clipPanel.transform.localPosition.x, 0, 0);
		resizedScreen.gameObject.transform.localPosition = startPosGrid;
		
        if(tintbg.enabled)
        {
            tintbg.enabled = false;
        }
        tintbg.transform.localPosition = new Vector3(0,0,0);
		tintbg.transform.localScale = new Vector3(0,0,0);
        ShowPlayButton();
		
		SpringPosition.Begin(gameObject, new Vector3(0, -2300, -17), 43);
	}
	
	private void OnCloseCredits()
	{
		// Hides the panel only if it has not been reopened since closing began.
		if(!isShowScreen)
			EnableCredits(false);
	}
	
	private void ShowPlayButton()
	{
		// The play button is brought back only when credits are closed and the button is inactive.
		if(!isShowScreen && !GameOverManager.buttonPlay.active)
			NGUITools.SetActive(GameOverManager.buttonPlay, true);
	}
}
