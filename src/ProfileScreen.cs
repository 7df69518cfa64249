/*
 * Fills a statistics panel from GameManager statistics and the current rank, slides it in over a
 * full-screen tint, and slides it back out on escape. ShowProfile installs HideProfile as the
 * escape handler and HideProfile clears it again, so the two work as a pair. The Game Center
 * button is dimmed and made untappable unless a game center manager exists and reports an
 * authenticated user. OnEndClose deactivates the panel only if it has not been reopened meanwhile.
 */
using UnityEngine;
using System.Collections;

public class ProfileScreen : MonoBehaviour 
{
    public UILabel highScores;
    public UILabel completedGames;
    public UILabel thoughts;
    public UILabel thoughtsByGame;
    public UILabel rank;
    public UILabel multipler;
    public UILabel attemps;
    
    public GameObject btnGC;
    public UISlicedSprite bg;
    public float Ypad;
    public UISlicedSprite tintBg;
    
    private bool isShowProfile	= false;
    
    public  ProfileScreen ()
    {
    }
    
    private void Start()
    {
        btnGC.transform.localPosition= new Vector3(Screen.width*2,Screen.height*0.01f,0);
        
        EnableStats(false);
    }
    
    public void EnableStats(bool yes)
    {
        // Compares with the current state first, so repeated calls with the same value do nothing.
        if (this.gameObject.active != yes ) {
            NGUITools.SetActive(this.gameObject ,yes);
        }
    }
    
    public void ShowProfile()
    {
        GameManager.onPressEscapeBtn = HideProfile;
        Game.TriggerPlayerOpenMenu("profile");
        if (!isShowProfile){ 
            isShowProfile = true;
        }
    
        EnableStats(true);
        if (!tintBg.enabled){
            tintBg.enabled=true;  
        }
        
        tintBg.transform.localPosition = new Vector3(0,0,-50);
        // The tint covers the screen plus padding: a 1024x768 screen with Ypad 20 gives a 1044 by
        // 808 tint.
        tintBg.transform.localScale    = new Vector3(Screen.width+Ypad, Screen.height+Ypad*2, 1);
    
        highScores.text      = GameManager.statistics.overalScore.ToString();
        completedGames.text  = GameManager.statistics.numberOfCompleteGames.ToString();
        thoughts.text  = GameManager.statistics.overalThought.ToString();
        // A zero attempts count shows 0 rather than dividing by zero.
        thoughtsByGame.text = GameManager.statistics.attempts == 0 ? "0" : (GameManager.statistics.overalThought / GameManager.statistics.attempts).ToString();
        RankHelper.Rank rankRes = Game.missionManager.rankHelper.GetCurrentRank();
        // Rank names are localization keys built from the index, so index 3 reads the key rank3.
        rank.text = Localization.instance.Get("rank"+rankRes.index.ToString());
        multipler.text = "x"+rankRes.coeff.ToString();
        attemps.text = GameManager.statistics.attempts.ToString();
        
        SpringPosition.Begin(this.gameObject,new Vector3(0,20,-51),32f);
        
        /// gc      
        UISprite[] allgcSprites = btnGC.GetComponentsInChildren<UISprite>();
        BoxCollider gcbox = btnGC.GetComponentInChildren<BoxCollider>();
        UILabel gclabel = btnGC.GetComponentInChildren<UILabel>();
        bool isAutheticated = GameManager.gameCenterManager != null && GameManager.gameCenterManager.IsUserAuthenticated();
        gcbox.enabled = isAutheticated;
        gclabel.alpha = isAutheticated?1f:0.3f;
        foreach (UISprite sprite in allgcSprites) {
            if (isAutheticated)
                {
                
                sprite.alpha = 1f;
            }
            else
            {
                sprite.alpha = 0.3f;
            }
        }
        btnGC.SetActiveRecursively(false);
    }

    private IEnumerator ShowBtnGC()
    {
        yield return new WaitForSeconds(0.6f);
       
        // The target is half the bg size plus 70 away from the panel on each axis: a panel at
        // (0,20) with a 400x300 bg gives (270,-60).
        SpringPosition.Begin(btnGC, new Vector3(this.gameObject.transform.localPosition.x + bg.cachedTransform.localScale.x / 2 +70, this.gameObject.transform.localPosition.y - bg.cachedTransform.localScale.y / 2 + 70, 0), 42f);
    }
    
    public void OnGCBtn()
    {
        if (GameManager.gameCenterManager != null)
        {
            GameManager.gameCenterManager.ShowAchievements();
        }
    }
    
    private void HideProfile()
    {
        GameManager.onPressEscapeBtn = null;
        if (isShowProfile)
        {
            isShowProfile = false;
        }
        
        if (tintBg.enabled)
        {
            tintBg.enabled = false;
        }
        tintBg.transform.localPosition = new Vector3(0,0,0);
        tintBg.transform.localScale    = new Vector3(0, 0, 0);
        // Slides the panel 2000 units down, but it stays active after this; OnEndClose is what
        // deactivates it.
        SpringPosition.Begin(this.gameObject,new Vector3(0,-2000,-50),32f);
        ShowPlayButton();
    }
    
    private void ShowPlayButton()
    {
        // Reactivates the game-over play button only when the profile is closed and the button is
        // currently off.
        if (!isShowProfile&&!GameOverManager.buttonPlay.active)
            NGUITools.SetActive(GameOverManager.buttonPlay,true);
    }
    
    private void OnEndClose()
    {
        if (!isShowProfile)
        {
            EnableStats(false);
        }
    }
}
