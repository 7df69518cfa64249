/*
 * Shows the current rank's name and a row of star checkboxes, one for each star the rank needs.
 * LateUpdate records the anchored position after two LateUpdates and parks the window off screen
 * to the left; MovePanel then springs it between those two points. Stars are checked at once by
 * ShowStarImmediatelyNow or ShowEarnedStars, or one every half second by ShowStarsAndWait.
 */
using UnityEngine;
using System.Collections;

public class RankWindow : MonoBehaviour
{
	public UILabel rankName;
	public UICheckbox[] stars;
	
	int _starsToShow;
	
	Vector3 _fromPos = Vector3.zero;
	Vector3 _toPos = Vector3.zero;
	
	public UIAnchor anchor;
	
	bool _isInitPositions;
	
	int _drawCount = 0;
	
	void LateUpdate()
	{
		if(!_isInitPositions)
		{
			_drawCount++;
			if(_drawCount > 1)
			{
				_toPos = new Vector3(transform.localPosition.x, transform.localPosition.y, -10);
				_fromPos = new Vector3(-Screen.width*2, transform.localPosition.y, -10);
				
				anchor.enabled = false;
				
				_isInitPositions = true;
				transform.localPosition = _fromPos;
				
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void ShowWindowRank(RankHelper.Rank rank)
	{
		rankName.text = Localization.instance.Get("rank" + rank.index);
				
		// rank.starsCount must not exceed stars.Length. The first starsCount boxes are shown, the
		// rest are hidden, and all are unchecked.
		for(int i = 0; i < rank.starsCount; i++)
		{
			NGUITools.SetActive(stars[i].gameObject, true);
			stars[i].isChecked = false;
		}
		for(int i = rank.starsCount; i < stars.Length; i++)
		{
			NGUITools.SetActive(stars[i].gameObject, false);
			stars[i].isChecked = false;
		}
		MovePanel(true);
	}
	
	public void ShowEarnedStars(int shows)
	{
		for(int i = 0; i < shows; i++)
		{
			// If the count exceeds the array, the return happens on the first pass, so no star is
			// checked at all.
			if(shows > stars.Length)
				return;
			
			if(stars[i].enabled && !stars[i].isChecked)
			{
				stars[i].isChecked = true;
			}
		}
	}
	
	public void ShowStarsAndWait(int starsForShow)
	{
		_starsToShow = starsForShow;
		StartCoroutine(Wait());
	}
	
	public void ShowStarImmediatelyNow(int starsForShow)
	{
		for(int i = 0; i < starsForShow; i++)
		{
			if(starsForShow > stars.Length)
				return;
			
			if(stars[i].enabled && !stars[i].isChecked)
			{
				stars[i].isChecked = true;
			}
		}
	}

	IEnumerator Wait()
	{
		for(int i = 0; i < _starsToShow; i++)
		{
			if(_starsToShow > stars.Length)
				break;
			
			// Only unchecked stars cost a wait. For example, with 3 already checked and 5 to show,
			// two stars appear over about one second.
			if(stars[i].enabled && !stars[i].isChecked)
			{
				yield return new WaitForSeconds(0.5f);
				stars[i].isChecked = true;
                if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
                {
				    Game.player.PlayClipOnce(Player.soundData.starsBlink, Player.soundData.starsBlinkVolume);
                }
			}
		}
		yield return null;
	}
	
	public void MovePanel(bool forward)
	{
		if(forward)
		{
			SpringPosition.Begin(gameObject, _toPos, 20);
		}
		else
			SpringPosition.Begin(gameObject, _fromPos, 20);
	}
	
	public void Skip()
	{
		// A zero _toPos means the layout has not been measured yet, so Skip does nothing.
		if(_toPos != Vector3.zero)
		{
			StopAllCoroutines();
			transform.localPosition = _fromPos;
		}
	}
}
