/*
 * Fades a logo in, holds it for showTime seconds counted in Update, fades it out and then calls
 * onFinished. OnEndAlphaTween runs after both the fade-in and the fade-out and tells them apart by
 * _currentShowTime. A click skips straight to onFinished.
 */
using UnityEngine;

public class LogoViewer : MonoBehaviour
{
    public delegate void OnFinished();

    public TweenAlpha alphaTween;
    public float showTime;
    public OnFinished onFinished;


    private bool _isShow = false;
    private float _currentShowTime;

    public void ShowLogo()
    {
        _isShow = false;
        _currentShowTime = 0;
        alphaTween.Play(true);
    }

    void OnClick()
    {
        // A click stops the hold countdown and the running alpha tween, then finishes the viewer.
        _isShow = false;
        alphaTween.enabled = false;
        if (onFinished != null)
        {
            onFinished();
        }
    }

    void OnEndAlphaTween()
    {
        // After the fade-in the counter is 0, so the hold starts; after the fade-out it is at
        // least showTime, so the viewer finishes. With showTime 0 it finishes right after the
        // fade-in.
        if (_currentShowTime < showTime)
        {
            _currentShowTime = 0;
            _isShow = true;
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    void Update()
    {
        if (_isShow)
        {
            if (_currentShowTime >= showTime)
            {
                _isShow = false;
                alphaTween.Play(false);
            }

            // The counter is checked before it is incremented. With showTime 2, the fade-out
            // starts on the first frame where the counter is already at or past 2.
            _currentShowTime += Time.deltaTime;
        }
    }
}
