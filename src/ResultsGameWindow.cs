/*
 * Shows the end-of-run score breakdown. ShowResultWindow sets the mode: with the again button it
 * shows Again and Main menu and moves the shop button forward, and without it it shows Continue
 * and hides the social buttons. Open fills the labels from the scores manager and user data and
 * either places the window or slides it in, while Close goes through
 * CloseWithoutShowEndGameMessage and then may show the end-game message.
 */
using UnityEngine;
using System.Collections;

public class ResultsGameWindow : MonoBehaviour
{
	public UILabel sIdeas;
	public UILabel sScores;
	public UILabel sStages;
	public UILabel sDistance;
	public UILabel sComplete;
	public UILabel sTotal;
	public UISlicedSprite tintBg;
	public float Ypad;
	public GameObject btnStart;
	public GameObject btnAgain;
	public GameObject btnContinue;
	public GameObject btnMainmenu;
	public GameObject btnFB;
	public GameObject btnTwitter;
	public UILabel lblGiftFB;
	public UILabel lblGiftTW;

	private Transform transWindow;
	public bool isOpenresultWindow;
	private bool _isShowAgainBtn;

	void Awake()
	{
		transWindow = transform;
	}

	public void EnableResultWindow(bool enable)
	{
		if(gameObject.active != enable)
			NGUITools.SetActive(this.gameObject, enable);
	}
	/// <summary>
	/// Moves the menu's shop button to z -43 while the window is open and back to 0 when it closes.
	/// </summary>
	public void ForwardShopBtn(bool toForward)
	{
		Vector3 scbPos = UIManager.topPanel.startGameManager.btnShop.transform.localPosition;
		UIManager.topPanel.startGameManager.btnShop.transform.localPosition = new Vector3(scbPos.x, scbPos.y, toForward == true ? -43f : 0f);
	}

	public void ShowResultWindow(bool isFromLeft, bool isShowAgainBtn)
	{
		// Resetting the key to 0 lets ShowEndGameMassage show its dialog once this window closes.
		_isShowAgainBtn = isShowAgainBtn;
		if(isShowAgainBtn)
			PlayerPrefs.SetInt("isShowEndGameMassage", 0);

		GameManager.onPressEscapeBtn = Close;

		Game.TriggerPlayerOpenMenu("highScores");

		this.EnableResultWindow(true);
		UIManager.CheckFacebookAndTwitterForGift();
		if (isShowAgainBtn)
		{
			GameManager.tapJoyManager.GetTapPoints();

			ForwardShopBtn(true);
			btnContinue.SetActiveRecursively(false);
			btnAgain.SetActiveRecursively(true);
			btnMainmenu.SetActiveRecursively(true);
		}
		else
		{
			btnContinue.SetActiveRecursively(true);
			btnAgain.SetActiveRecursively(false);
			btnMainmenu.SetActiveRecursively(false);
			// hide twitter and Facebook button at result menu if game continue
			btnFB.active = false;
			btnTwitter.active = false;
		}
		Open(isFromLeft);
	}
	
	public void CloseWithoutShowEndGameMessage()
	{
		GameManager.onPressEscapeBtn = null;

		ForwardShopBtn(false);
		if(isOpenresultWindow == true)
		{
			isOpenresultWindow = false;
		}
		
		if(tintBg.enabled == true)
		{
			tintBg.enabled = false;
		}
		tintBg.transform.localPosition = new Vector3(0f, 0f, 0f);
		tintBg.transform.localScale = new Vector3(0f, 0f, 0f);

		if (btnStart != null && btnStart.active == false)
			NGUITools.SetActive(btnStart, true);

		// The window is parked off-screen at x 2500 before it is disabled.
		transWindow.localPosition = new Vector3(2500f, 0f, -19f);

		EnableResultWindow(false);
	}

	public void Close()
	{
		CloseWithoutShowEndGameMessage();

		if (_isShowAgainBtn)
			GameOverManager.ShowEndGameMassage();
	}
	
	private void Open(bool fromLeft)
	{		
		if(isOpenresultWindow == false)
		{
			isOpenresultWindow = true;
		}
		
		if(tintBg.enabled == false)
		{
			tintBg.enabled = true;
		}
		tintBg.transform.localPosition = new Vector3(0f, 0f, -45f);
		tintBg.transform.localScale = new Vector3(Screen.width + Ypad, Screen.height + Ypad * 2, 1f);

		sIdeas.text = Game.userData.currentGameThoughts.ToString();
		sScores.text = Game.scoresManager.currentPlayerScore.ToString();
		sStages.text = Game.scoresManager.speedScore.ToString();
		sDistance.text = Game.scoresManager.distancePlayerScore.ToString();
		sComplete.text = Game.scoresManager.completeGameScore.ToString();
		sTotal.text = Game.scoresManager.overalPlayerScore.ToString();
		
		if (btnStart != null && btnStart.active == true)
			NGUITools.SetActive(btnStart, false);

		// Sliding in waits 0.5 seconds, jumps to x -2500 and springs to the centre at strength 23;
		// otherwise the window is placed at once at -Ypad and z -46, in front of the tint at -45.
		if(fromLeft)
		{
			StartCoroutine(WaitAndShow());
		}
		else
		{
			transWindow.localPosition = new Vector3(0f, -Ypad, -46f);	
		}
	}

	private void OnBtnTwitter()
	{
		GameManager.socialNetworkManager.PostMessageToTwitter(false, GameManager.userData.IsShowEndComix());
	}

	private void OnBtnFB()
	{
		GameManager.socialNetworkManager.PostImageToFaceBook(false, GameManager.userData.IsShowEndComix());
	}
	
	IEnumerator WaitAndShow()
	{
		yield return new WaitForSeconds(0.5f);
		transWindow.localPosition = new Vector3(-2500f, 0f, -19f);
		SpringPanel.Begin(this.gameObject, new Vector3(0f, 0f, -19f), 23f);
	}
}
