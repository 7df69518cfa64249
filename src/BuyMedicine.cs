/*
 * A medicine purchase screen whose parts slide in from the screen edges while the game is frozen.
 * For its first frames LateUpdate lets each UIAnchor place its part, stores those spots as tween
 * targets, turns the anchors off, moves each part off screen as the tween start and deactivates
 * the object. Show then freezes time, activates the screen, fades in the tint and replays the
 * tweens. Close restores time, hides the screen, moves the parts off screen again and can use a
 * medicine. From Awake until OnDestroy the ideas counter follows the thought change event.
 */
using System.Linq;
using UnityEngine;

public class BuyMedicine : MonoBehaviour
{	
	public UISlicedSprite tintbg;
	public UILabel lblIdeasCount;
	public GameObject goIdeasIcon;
	public TweenPosition twpLeftMedicine;
	public TweenPosition twpRightMedicine;
	public TweenPosition twpTitle;
	public TweenPosition twpBalanceTitle;
	public TweenPosition twpClose;
	public TweenPosition twpIdeasCount;
	public BuyMedicineItem bmiMedicine;
	public BuyMedicineItem bmiMedicineChest;
	
	private bool _isSetDefaultValues = false;
	
	private Vector3 _posTitle;
	private Vector3 _posBalanceTitle;
	private Vector3 _posIdeasCount;
	private Vector3 _posLeftMedicine;
	private Vector3 _posRightMedicine;
	private Vector3 _posClose;
	/// <summary>
	/// Counts LateUpdate frames before the anchored positions are captured.
	/// </summary>
	private int _renderCount = 0;
	
	
	void Awake()
	{
		_renderCount = 0;		
		Game.PlayerChangeThought += PlayerChangeThought;
	}
	
	void OnDestroy()
	{
		Game.PlayerChangeThought -= PlayerChangeThought;
	}
	
	public void Show()
	{
		GameManager.currentScreen = GameManager.UIScreenType.ScreenMedicine;
		
		bmiMedicine.Init();		
		bmiMedicineChest.Init();
		// A timeScale of 0 freezes gameplay until Close sets it back to 1.
		Time.timeScale = 0;
		
		if(!gameObject.active)
			gameObject.SetActiveRecursively(true);
		
		Game.TriggerPlayerOpenMenu("deadBuyMedicine");
		
		TweenAlpha.Begin(tintbg.gameObject,0.9f,0.65f);
		
		SetAndAlignIdeas();
		
		// Each tween is reset before Play so that it starts again from its off-screen from
		// position.
		twpLeftMedicine.Reset();
		twpRightMedicine.Reset();
		twpTitle.Reset();
		twpBalanceTitle.Reset();
		twpClose.Reset();
		
		twpIdeasCount.Reset();
		
		twpLeftMedicine.Play(true);
		twpRightMedicine.Play(true);
		twpTitle.Play(true);
		twpBalanceTitle.Play(true);
		twpClose.Play(true);
		
		twpIdeasCount.Play(true);
	}
	
	private void SetDefaultPositions()
	{
		// Each part is shifted by a full screen: the medicines downward, the title, balance and
		// count upward, and the close button to the right. With a height of 720, a title at y 300
		// starts at 1020.
		twpLeftMedicine.transform.localPosition = _posLeftMedicine + new Vector3(0,-Screen.height,0);
		twpRightMedicine.transform.localPosition = _posRightMedicine + new Vector3(0,-Screen.height,0);
		twpTitle.transform.localPosition = _posTitle + new Vector3(0,Screen.height,0);
		twpBalanceTitle.transform.localPosition = _posBalanceTitle + new Vector3(0,Screen.height,0);
		twpIdeasCount.transform.localPosition =  _posIdeasCount + new Vector3(0,Screen.height,0);
		twpClose.transform.localPosition = _posClose + new Vector3(Screen.width,0,0);
	}
	
	private void SetAndAlignIdeas()
	{
		// Shows the saved thoughts plus those gained in the current game.
		lblIdeasCount.text = (GameManager.userData.thoughts + GameManager.userData.currentGameThoughts).ToString();
		// Places the icon left of the centred label: x − half the scaled width − 15. For example,
		// x 0, relativeSize.x 4 and scale 20 give −55.
		goIdeasIcon.transform.localPosition = new Vector3(lblIdeasCount.transform.localPosition.x - (lblIdeasCount.relativeSize.x* lblIdeasCount.cachedTransform.localScale.x )*0.5f - 15,goIdeasIcon.transform.localPosition.y,goIdeasIcon.transform.localPosition.z);
	}
	
	private void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
	{
		SetAndAlignIdeas();
	}
	
	void LateUpdate()
	{
		// The count rises on frames one to four, so the capture runs on the fifth LateUpdate, once
		// the anchors have had time to place the parts.
		if(!_isSetDefaultValues && _renderCount > 3)
		{
			transform.localPosition = new Vector3(0,0,-10);
			_isSetDefaultValues = true;
			
			_posLeftMedicine = twpLeftMedicine.transform.localPosition;
			_posRightMedicine = twpRightMedicine.transform.localPosition;
			_posTitle = twpTitle.transform.localPosition;
			_posBalanceTitle = twpBalanceTitle.transform.localPosition;
			
			_posIdeasCount = twpIdeasCount.transform.localPosition;
			
			_posClose = twpClose.transform.localPosition;
			
			// The anchors are turned off so they do not move the parts while the tweens run.
			twpLeftMedicine.gameObject.GetComponent<UIAnchor>().enabled = false;
			twpRightMedicine.gameObject.GetComponent<UIAnchor>().enabled = false;
			twpTitle.gameObject.GetComponent<UIAnchor>().enabled = false;
			twpBalanceTitle.gameObject.GetComponent<UIAnchor>().enabled = false;
			twpIdeasCount.gameObject.GetComponent<UIAnchor>().enabled = false;
			twpClose.gameObject.GetComponent<UIAnchor>().enabled = false;
			
			SetDefaultPositions();
			
			twpLeftMedicine.from = twpLeftMedicine.transform.localPosition;			
			twpLeftMedicine.to = _posLeftMedicine;
			
			twpRightMedicine.from = twpRightMedicine.transform.localPosition;			
			twpRightMedicine.to = _posRightMedicine;
						
			twpTitle.from = twpTitle.transform.localPosition;			
			twpTitle.to = _posTitle;
			
			twpBalanceTitle.from = twpBalanceTitle.transform.localPosition;			
			twpBalanceTitle.to = _posBalanceTitle;
			
			twpIdeasCount.from = twpIdeasCount.transform.localPosition;			
			twpIdeasCount.to = _posIdeasCount;
			
			twpClose.from = twpClose.transform.localPosition;
			twpClose.to = _posClose;
			
			// The screen stays hidden until Show; LateUpdate does not run while the object is
			// inactive.
			gameObject.SetActiveRecursively(false);
		}else if(!_isSetDefaultValues)
		{
			_renderCount++;
		}
	}
	
	public void ShowBuyMedicine()
	{	
		Game.TriggerPlayerOpenMenu("deadBuyMedicine");
		
		if(!tintbg.gameObject.active)
			NGUITools.SetActive(tintbg.gameObject,true);
		
		TweenAlpha.Begin(tintbg.gameObject,0.9f,0.65f);
	}
	
	public void Close(bool isBuyMedicine = false)
	{
		
		GameManager.currentScreen = GameManager.UIScreenType.ScreenPlayGame;
		
		gameObject.SetActiveRecursively(false);
		// The parts go back off screen so the next Show slides them in again.
		SetDefaultPositions();
		
		Time.timeScale = 1;
		if(isBuyMedicine)
		{
			// The medicine is used after time is running again.
			Game.player.UseMedicine();
		}
		
	}
	
	void CloseWindow()
	{
		Close();		
	}
	
}
