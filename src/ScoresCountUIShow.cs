/*
 * Updates the score label and animates a "+N" popup next to it, merging consecutive additions into
 * one growing total. Each AddScore tweens the popup up to a scale that grows by 5% per call,
 * capped at ten steps. OnEndScale then shrinks it to zero over one second, and OnEndScaleHide
 * resets the step count so that the next addition starts a fresh total. Activate must run first to
 * capture the popup's default scale.
 */
using System.Linq;
using UnityEngine;

public class ScoresCountUIShow : MonoBehaviour
{
    private const float _currentScaleKoeff = 1.05f;
    private const int   _maxScaleCount     = 10;
    
    public UILabel lblScores;
    public UILabel lblAddScores;
    public TweenScale lblAddScoresTweenScale;
    
    private float _currentiTweenMaxScale;
    private float _currentAddValue;
    private int   _currentScaleCount;
    
    private Vector3 _defaultAddScoresScale = Vector3.zero;
    
    public void Activate()
    {
        // The default scale is captured only while it is still zero; the label is zeroed just
        // below, so later calls keep the first captured value.
        if (_defaultAddScoresScale == Vector3.zero)
        {
            _defaultAddScoresScale = lblAddScores.transform.localScale;
        }
        lblAddScoresTweenScale.enabled = false;
        lblAddScoresTweenScale.Reset();
        lblAddScores.transform.localScale = Vector3.zero;
        _currentAddValue = 0;
        _currentScaleCount = 0;
    }
    
    public void AddScore(int value)
    {
        // A zero value resets the display to 0 and hides the popup instead of animating it.
        if (value == 0)
        {
            lblScores.text = "0";
            lblAddScoresTweenScale.enabled = false;
            lblAddScoresTweenScale.Reset();
            lblAddScores.transform.localScale = Vector3.zero;
            return;
        }

        if (_currentScaleCount == 0)
        {
            _currentScaleCount++;
            _currentAddValue = value;
            _currentiTweenMaxScale = _currentScaleKoeff;
        }
        else
        {
            _currentAddValue += value;
            
            // The scale equals 1.05 to the power of the step count: after three quick additions it
            // is about 1.158, and it stops growing at 1.05^10, about 1.629.
            if (_currentScaleCount < _maxScaleCount)
            {
                _currentiTweenMaxScale = _currentiTweenMaxScale * _currentScaleKoeff;
                _currentScaleCount++;
            }
        }

        lblScores.text = (Game.scoresManager.overalPlayerScore + value).ToString();
        // Places the popup at the score label's right edge, using its relative size times its
        // scale.
        lblAddScores.transform.localPosition = new Vector3(lblScores.relativeSize.x * lblScores.transform.localScale.x, lblScores.relativeSize.y, -1);
        
        lblAddScoresTweenScale.enabled = false;
        lblAddScoresTweenScale.Reset();
        
        lblAddScoresTweenScale.from = lblAddScores.transform.localScale;
        lblAddScoresTweenScale.to = new Vector3(_defaultAddScoresScale.x * _currentiTweenMaxScale, _defaultAddScoresScale.y * _currentiTweenMaxScale, 1);
        lblAddScoresTweenScale.duration = 0.1f;
        // Chains to OnEndScale by name once the 0.1 second grow finishes.
        lblAddScoresTweenScale.callWhenFinished = "OnEndScale";
        lblAddScoresTweenScale.Play(true);
        
        lblAddScores.text = " +" + _currentAddValue.ToString();
    }

    public void SetScore(int value)
    {
        lblScores.text = value.ToString();
     }

    public void OnEndScale()
    {
        lblAddScoresTweenScale.enabled = false;
        lblAddScoresTweenScale.Reset();
        
        lblAddScoresTweenScale.from = new Vector3(_defaultAddScoresScale.x * _currentiTweenMaxScale, _defaultAddScoresScale.y * _currentiTweenMaxScale, 1);
        lblAddScoresTweenScale.to = Vector3.zero;
        lblAddScoresTweenScale.duration = 1.0f;
        lblAddScoresTweenScale.callWhenFinished = "OnEndScaleHide";
        lblAddScoresTweenScale.Play(true);
    }
    
    private void OnChangeScale(float value)
    {
        lblAddScores.transform.localScale = new Vector3(_defaultAddScoresScale.x * value, _defaultAddScoresScale.y * value, 1);
    }
    
    private void OnEndScaleHide()
    {
        _currentScaleCount = 0;
    }
}
