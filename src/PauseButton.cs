/*
 * Pauses a run from the button or on app pause: it saves the distance, stops the vehicle sounds,
 * spreads a tint, tells PlayGameScreen and hides itself.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

    public PlayGameScreen playGameScreen;
    public UISlicedSprite tintBg;
    public float wide;
    public void Paused()
    {
		SocialNetworkManager.lastTravelDistance = Game.player.distanceTraveled;
		
		Game.player.StopVehicleEmbient();
		Game.player.StopVehicleGroundSound();
	
        if (!tintBg.enabled) tintBg.enabled = true;
        tintBg.transform.localPosition = new Vector3(0, 0, -0.17f);
        
		tintBg.transform.localScale = new Vector3(Screen.width + wide, Screen.height + wide * 2, 1);

        playGameScreen.Paused(true);
        ShowPauseButton(false);        
    }

    public void ShowPauseButton(bool show)
    {
        NGUITools.SetActive (this.gameObject, show);
    }

    public void OnApplicationPause(bool pause)
    {
        // The pause flag is not read, so both leaving and returning to the app call Paused while
        // timeScale is positive and GameManager.canPause is set.
        if (Time.timeScale > 0 && GameManager.canPause)
        {
        	Paused();
        }
    }
}
