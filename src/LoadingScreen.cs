/*
 * Full-screen overlay faded in and out by two TweenAlpha components, with a box collider that
 * blocks input while it is shown. Animated calls store a target and a method name, and
 * OnFinishTween sends that message when it runs. Calls that are not animated set the alpha
 * directly and store no callback.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public UISlicedSprite sprite;
    public TweenAlpha tweenShow;
    public TweenAlpha tweenHide;
    public BoxCollider boxColider;
    private bool _isShow = false;
    private GameObject _onFinishTarget;
    private string _onFinishFuncName;

    public void Activate()
    {
        _isShow = false;
    }

    public void Show(bool isAnimated, GameObject onFinishTarget = null, string onFinishFuncName = null)
    {
        _isShow = true;
        if (isAnimated)
        {
            boxColider.enabled = true;
            tweenHide.enabled = false;
            // A later animated call overwrites the stored target, so only the most recent callback
            // is sent.
            _onFinishTarget = onFinishTarget;
            _onFinishFuncName = onFinishFuncName;
            tweenShow.Reset();
            tweenShow.enabled = true;
        }
        else
        {
            boxColider.enabled = true;
            tweenHide.enabled = false;
            sprite.alpha = 1f;
        }
    }

    public void Hide(bool isAnimated, GameObject onFinishTarget = null, string onFinishFuncName = null)
    {
        _isShow = false;
        if (isAnimated)
        {
            // Input is unblocked immediately when an animated hide starts, not when the fade ends.
            boxColider.enabled = false;
            tweenShow.enabled = false;
            _onFinishTarget = onFinishTarget;
            _onFinishFuncName = onFinishFuncName;
            tweenHide.Reset();
            tweenHide.enabled = true;
        }
        else
        {
            tweenShow.enabled = false;
            sprite.alpha = 0f;
            boxColider.enabled = false;
        }
    }

    void OnFinishTween()
    {
        // The collider follows the final state, so after a show it stays on to block input.
        boxColider.enabled = _isShow;
        if (_onFinishTarget != null)
        {
            // SendMessage is used by name, so the target needs a method with that exact name; a
            // null target sends nothing.
            _onFinishTarget.SendMessage(_onFinishFuncName);
        }
    }
}
