/*
 * Plays the opening logos one at a time and then the intro video. Each LogoViewer reports back
 * through OnFinishShowLogo, which hides it and moves on to the next. After the last logo, the
 * video plays unless the player preference turns it off, and finishing the video shows the loading
 * object and plays its alpha tweens. OnShowLoadingScreen, when called, loads the scene at build
 * index 1.
 */
using UnityEngine;

public class IntoVideoScreen : MonoBehaviour
{
    public LogoViewer[] logos;
    public UIVideoPlayer videoPlayer;
    public GameObject loading;

    private int _currentLogo;

    void Start()
    {
        ShowCurrentLogo();
    }

    void OnFinishShowLogo()
    {
        logos[_currentLogo].gameObject.SetActiveRecursively(false);
        _currentLogo++;
        ShowCurrentLogo();
    }

    void ShowCurrentLogo()
    {
        if (_currentLogo < logos.Length)
        {
            logos[_currentLogo].gameObject.SetActiveRecursively(true);
            logos[_currentLogo].onFinished = OnFinishShowLogo;
            logos[_currentLogo].ShowLogo();
        }
        else
        {
            // The default of 1 means the video plays until the preference is stored with another
            // value.
            int isShowIntroMovie = PlayerPrefs.GetInt("isShowIntroMovie", 1);
            if (isShowIntroMovie == 1)
            {
                videoPlayer.gameObject.SetActiveRecursively(true);
                videoPlayer.onFinished = OnFinishPlayVideo;
                videoPlayer.PlayVideo(UIVideoPlayer.GameVideos.IntroBeforeMenu, false, true);
            }
            else
            {
                OnFinishPlayVideo();
            }
        }
    }

    void OnFinishPlayVideo()
    {
        videoPlayer.gameObject.SetActiveRecursively(false);
        loading.SetActiveRecursively(true);
        // Every TweenAlpha under the loading object is played forward.
        TweenAlpha[] tweens = loading.GetComponentsInChildren<TweenAlpha>();
        if (tweens != null)
        {
            foreach (TweenAlpha tween in tweens)
            {
                tween.Play(true);
            }
        }
    }

    void OnShowLoadingScreen()
    {
        Application.LoadLevel(1);
    }

	void Update()
	{
	}
}
