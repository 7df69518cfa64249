/*
 * Shows or hides a tutorial tip overlay. Showing stops the vehicle ambient sound, activates the
 * object, stretches a tint, optionally shows a hand pointer and restarts the resume delay. Hiding
 * reverses this, sets Time.timeScale back to 1, deactivates the hierarchy, hides the pointer after
 * 2 seconds and invokes onFinished. Update counts real time, not scaled time, so the resume button
 * fades in after 1.5 seconds even while timeScale is 0. HideHelp reuses the hand flag from the
 * last ShowHelp call.
 */
using UnityEngine;

public class HelpCloud : MonoBehaviour
{
    public UISlicedSprite tintBg;
    public UILabel textTip;
    public TweenColor twBtnColor;
    public TweenColor twlblColor;
    public TweenAlpha twlblAlpha;
    private bool isShowHand = false;

    public TutorTip tutorTip;

    public GameObject btnResume;

    public delegate void OnFinished();

    public OnFinished onFinished;

    public void ShowHelp(bool visible, bool showHand, string text = "")
    {
        // Without a label nothing happens, including on the hide path.
        if (textTip == null)
            return;

        // Width follows the window aspect, e.g. an aspect x of 1.2 gives 888.
        textTip.lineWidth = (int)(UIResizeByScreen.GetWindowAspect(false).x * 740);

        isShowHand = showHand;

        if (visible)
        {
            Game.player.StopVehicleEmbient();
            NGUITools.SetActive(gameObject, true);

            if (!tintBg.enabled)
            {
                tintBg.enabled = true;
            }

            tintBg.transform.localPosition = new Vector3(0,0,-15);
            tintBg.transform.localScale = new Vector3(Screen.width * 2, Screen.height * 2, 1);

            // Смена текста
            if (text != string.Empty)
            {
                // An empty text keeps the label's previous tip.
                textTip.text = text;
            }

            if (showHand)
            {
                NGUITools.SetActive(tutorTip.gameObject, true);
            }

			ResetResumeState();

            twlblAlpha.Play(true);
        }
        else
        {
			Game.player.PlayCurrentVehicleEmbient();
            twlblAlpha.enabled = false;
            

            if (tintBg.enabled)
            {
                tintBg.enabled = false;
            }


            tintBg.transform.localPosition = new Vector3(0,0,1);
            tintBg.transform.localScale = new Vector3(0,0,1);
			
			// Continue game
			Time.timeScale = 1;

            gameObject.SetActiveRecursively(false);

            if (showHand)
            {
                tutorTip.HideTutorTip(2f);
            }

            // onFinished runs only on the hide path, after the overlay is fully taken down.
            if(onFinished != null)
            {
                onFinished();    
            }

        }
    }
    
    void HideHelp()
    {
        ShowHelp(false, isShowHand);
    }

	#region Help tutorial tap to continue actions

	/// <summary>
	/// Seconds of real time counted so far, and the seconds needed before resume is allowed.
	/// </summary>
	private float _enableResumeCurrentTime = 0f;
	private float _enableResumeNeedTime = 1.5f;
	 
	private float _mTimeStart = 0.0f;
	private float _mTimeDelta = 0.0f;
	private float _mActual = 0.0f;

	private bool _isEnableResume = false;

	private void ResetResumeState()
	{
		btnResume.SetActiveRecursively(false);

		twBtnColor.GetComponent<UISprite>().alpha = 0f;
		twlblColor.GetComponent<UILabel>().alpha = 0f;

		twBtnColor.Reset();
		twlblColor.Reset();

		_isEnableResume = false;
		_enableResumeCurrentTime = 0f;
		
		// Baseline for the real-time delta; before the first reset it is 0, so the first frame
		// adds all time since startup.
		_mTimeStart = Time.realtimeSinceStartup;
		_mTimeDelta = 0f;
		_mActual = 0f;
	}

	private void Update()
	{
		if (!_isEnableResume)
		{
			if (_enableResumeCurrentTime < _enableResumeNeedTime)
			{
				float t = Time.realtimeSinceStartup;
				// Each frame adds the elapsed real time to a carried remainder, rounds to whole
				// milliseconds and carries the rest, e.g. 0.0167 gives a delta of 0.017 and a
				// remainder of -0.0003.
				float time = (t - _mTimeStart);
				_mActual += Mathf.Max(0f, time);
				_mTimeDelta = 0.001f * Mathf.Round(_mActual * 1000f);
				_mActual -= _mTimeDelta;
				_mTimeStart = t;
				_enableResumeCurrentTime += _mTimeDelta;
			}
			else
			{
				// Once set, Update does nothing more until ResetResumeState clears the flag.
				_isEnableResume = true;
				btnResume.SetActiveRecursively(true);

				twBtnColor.Play(true);
				twlblColor.Play(true);
			}
		}
	}
	#endregion

}
