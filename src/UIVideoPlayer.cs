/*
 * Plays an intro or outro movie with a matching audio clip, and tears itself down when the movie
 * ends or is skipped. PlayVideo chooses the clips, and Activate subscribes to the movie's end
 * event and starts playback. Diactivate stops everything, calls onFinished and, if requested,
 * destroys the object and clears UIManager.videoPlayer. A tap fades in the skip button, whose
 * collider is enabled only once the show tween ends and is disabled after the button fades out.
 */
using UnityEngine;

public class UIVideoPlayer : MonoBehaviour 
{
    public enum GameVideos
    {
        /// <summary>
        /// Default is -1, so the other values are 0, 1 and 2, the shared index into videoClips and
        /// audioClips; IntroAfterMenu picks element 1 of each.
        /// </summary>
        Default = -1,
        IntroBeforeMenu,
        IntroAfterMenu,
        OutroMenu
    };

    public AudioClip[] audioClips;
    public string[] videoClips;

    public MobileMovieTexture moviePlayer;
    public AudioSource soundPlayer;
    public delegate void OnFinished();
    public OnFinished onFinished = null;

    public TweenAlpha tweenShowSkipBtnBG;
    public TweenAlpha tweenHideSkipBtnBG;

    public TweenAlpha tweenShowSkipBtnLBL;
    public TweenAlpha tweenHideSkipBtnLBL;

    public GameObject skipBtn;
    public BoxCollider skipBtnColider;
    
    private bool _isDestroyAfterPlay;
    private bool _isSkip;

    public void PlayVideo(GameVideos videoType, bool isDestroyAfterPlay = true, bool isSkip = true)
    {
        this._isDestroyAfterPlay = isDestroyAfterPlay;
        this._isSkip = isSkip;
        
        if (videoType != GameVideos.Default)
        {
            int clipIndex = (int)videoType;

            moviePlayer.Path = videoClips[clipIndex];
            soundPlayer.clip = audioClips[clipIndex];        
        }
        this.Activate();
    }

    private void OnFinishedPlayVideo(MobileMovieTexture sender)
    {        
        this.Diactivate();        
    }

    public void Activate()
    {     
        moviePlayer.onFinished += new MobileMovieTexture.OnFinished(this.OnFinishedPlayVideo);

       
        // Audio plays only when the isMusicOn preference is 1, which is also its value when unset.
        var isMusicOn = PlayerPrefs.GetInt("isMusicOn", 1);
        if (isMusicOn == 1)
        {
            soundPlayer.Play();
        }              
        
        moviePlayer.Play();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void Diactivate()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in Activate.
        moviePlayer.onFinished -= new MobileMovieTexture.OnFinished(this.OnFinishedPlayVideo);

        var isMusicOn = PlayerPrefs.GetInt("isMusicOn", 1);
        if (isMusicOn == 1)
        {
            soundPlayer.Stop();
        }
        
        moviePlayer.Stop();

        // The callback runs before any destroy, so it can still reach this object.
        if (this.onFinished != null)
        {                
            this.onFinished();            
        }

        if (this._isDestroyAfterPlay)
        {
            UIManager.videoPlayer = null;
            Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();        
        }
    }


    public void OnClick()
    {
        if (this._isSkip)
        {
            this.tweenShowSkipBtnBG.Play(true);
            this.tweenShowSkipBtnLBL.Play(true);
        }
    }

    private void OnClickSkip()
    {
        this.Diactivate();
    }

    private void OnEndShowSkip()
    {
        this.skipBtnColider.enabled = true;
        this.tweenHideSkipBtnBG.Play(true);
        this.tweenHideSkipBtnLBL.Play(true);
    }

    private void OnEndHideSkip()
    {
        this.skipBtnColider.enabled = false;
    }
}
