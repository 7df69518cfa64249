/*
 * Lets the player skip the mission summary. The object activates with the result screen, and a
 * screen-sized collider catches a first click that fades the skip button in. Clicking that button
 * skips both MissionComplete and RankWindow and deactivates this object. OnEndShowSkip enables the
 * button's collider and starts the hide fades; OnEndHideSkip disables the collider again.
 */
using UnityEngine;

public class SkipCalculationMission : MonoBehaviour
{
	public BoxCollider boxCollider;
	public TweenAlpha tweenShowSkipBtnBG;
	public TweenAlpha tweenHideSkipBtnBG;
	public TweenAlpha tweenShowSkipBtnLBL;
	public TweenAlpha tweenHideSkipBtnLBL;
	
	public GameObject skipBtn;
	public BoxCollider skipBtnColider;
	
	public MissionComplete completeMission;
	public RankWindow completeRank;
	
	void Start()
	{
        Game.ResultScreenShow += Activate;
		
		// The collider is sized in screen pixels so a click anywhere reaches
		// OnClickSkipBackground.
		boxCollider.size = new Vector3(Screen.width, Screen.height, 1);
		
		gameObject.SetActiveRecursively(false);
	}
	
	void OnDestroy()
	{
        Game.ResultScreenShow -= Activate;
	}
	
	public void Activate()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	
	public void Diactivate()
	{
		UISprite background = tweenHideSkipBtnBG.gameObject.GetComponent<UISprite>();
		UILabel label = tweenHideSkipBtnLBL.gameObject.GetComponent<UILabel>();
		
		// Zero alpha and a disabled collider leave the button invisible and inert the next time
		// the object activates.
		background.alpha = 0;
		label.alpha = 0;
		skipBtnColider.enabled = false;
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void OnClickSkipBackground()
	{
		tweenShowSkipBtnBG.Play(true);
		tweenShowSkipBtnLBL.Play(true);
	}
	
	void OnClickSkip()
	{
		completeMission.Skip();
		completeRank.Skip();
			
		Diactivate();
	}
	
	void OnEndShowSkip()
	{
		skipBtnColider.enabled = true;
		tweenHideSkipBtnBG.Play(true);
		tweenHideSkipBtnLBL.Play(true);
	}
	
	void OnEndHideSkip()
	{
		skipBtnColider.enabled = false;
	}
}
