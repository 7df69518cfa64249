/*
 * A shop screen that rotates four cloud panels around four fixed slot positions and handles
 * opening and closing through the loading screen, a cash label and a tutorial dog animation. Awake
 * records each cloud's starting position as a slot and takes cloudFour's position as the active
 * slot. goNext and goPrev tween every cloud one slot along, scaling the arriving cloud up and the
 * others down. isStop blocks further rotation until the isStoped tween callback runs. Show,
 * OnBack, OnEndClose and ShowHelp form a chain driven by loading-screen callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GadgetryManager : ShopBase {	
	public GameObject cloudOne;
	public GameObject cloudTwo;
	public GameObject cloudThree;
	public GameObject cloudFour;
	/// <summary>
	/// startTrans[i] stays cloud i's transform, while zeroPos[i] is slot i's position; the clouds
	/// move between slots.
	/// </summary>
	Transform[] startTrans;
	Vector3[] zeroPos;
	
	/// <summary>
	/// The rotation offset, kept in 0..3: cloud i currently sits at slot (currentCloudIndex + i)
	/// mod 4.
	/// </summary>
	int currentCloudIndex = 0;
	
	Vector3 activePos;
	
	bool isStop = true;
	
	public GameObject bgTint;
	GameObject fromActiv;
	GameObject toActiv;
	
	public tk2dAnimatedSprite dogAnimation;
	
	public UILabel lblDogTutorial;
	
	public GameObject cloudHelp;
	
	public UILabel cash;
	
	public GameObject btnAdd;
	
	public float widePad;
	
	bool _isClosing;
	bool isShowHelp;
	
	public static bool isDidShow;
	
	public static bool isDragging = false;
	
	void Update () {
	    		
	}
	
	float clickTime;
	
	void Awake() {	
		startTrans = new Transform[4];
		zeroPos = new Vector3[4];
	    activePos = new Vector3();
		currentCloudIndex = 0;
		
		// The slot where cloudFour starts is the active, full-size slot.
		activePos = cloudFour.transform.localPosition;
		
		for (int i = 0; i < zeroPos.Length; i++) {
			if (i == 0) {
				zeroPos[i] = cloudOne.transform.localPosition;
				startTrans[i] = cloudOne.transform;
			}
			if (i == 1) {
				zeroPos[i] = cloudTwo.transform.localPosition;
				startTrans[i] = cloudTwo.transform;
			}
			if (i == 2) {
				zeroPos[i] = cloudThree.transform.localPosition;
				startTrans[i] = cloudThree.transform;
			}
			if (i == 3) {
				zeroPos[i] = cloudFour.transform.localPosition;
				startTrans[i] = cloudFour.transform;
			}
		}	
		
		// Clouds that do not start in the active slot are shrunk to 0.6.
		foreach (Transform trans in startTrans) {
			if (trans.localPosition != activePos) {
	 			trans.localScale = new Vector3(0.6f,0.6f,1f);
			}
		}
	}
	
	void Start() {
		// Called directly once so the cash label and add button are laid out when the screen
		// opens.
		PlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, 0);
		if (cloudHelp.active) {
			cloudHelp.SetActiveRecursively(false);
		}
	}
	
	public void goPrev() {
		if (isStop) {
			isStop = false;
			
			float curTime = Time.realtimeSinceStartup;
			if (clickTime+0.01f > curTime) {
				return;
			}
			clickTime = curTime;
			
			// Each cloud moves one slot back. For example, at index 0, cloud 0 goes from slot 0 to
			// slot 3, the active slot, so it grows.
			for (int i = 0; i < 4; i++) {
				int start = currentCloudIndex + i;
				if (start > 3) {
					start -= 4;
				}
				
				int end = start-1;
				if (end < 0) {
					end = 3;					
				}
				rotateOn(zeroPos[start], zeroPos[end], startTrans[i], activePos == zeroPos[end]);
			}
			currentCloudIndex--;
			if (currentCloudIndex < 0) {
				currentCloudIndex = 3;
			}			
		}
	}
	
	public void goNext() {		
		if (isStop) {
			isStop = false;
			
			float curTime = Time.realtimeSinceStartup;
			if (clickTime+0.01f > curTime) {
				return;
			}
			clickTime = curTime;
			
			// Each cloud moves one slot forward with wraparound. For example, at index 3 and i=2,
			// start is 5-4=1 and end is 2.
			for (int i = 0; i < 4; i++) {
				int start = currentCloudIndex + i;
				if (start > 3) {
					start -= 4;
				}
				
				int end = start+1;
				if (end > 3) {
					end = 0;					
				}
				// activ is true only for the cloud whose target slot equals the active position.
				rotateOn(zeroPos[start], zeroPos[end], startTrans[i], activePos == zeroPos[end]);
			}
			currentCloudIndex++;
			if (currentCloudIndex > 3) {
				currentCloudIndex = 0;
			}
		}
	}
	
  	private void rotateOn(Vector3 fromPos, Vector3 toPos, Transform cloud, bool activ) {
		TweenPosition tween = cloud.GetComponent<TweenPosition>();
		
		TweenScale animScaleUp = cloud.GetComponent<TweenScale>();
		// Both variables refer to the same TweenScale component, so a cloud has one scale tween,
		// set up for either growing or shrinking.
		TweenScale animScaleDown = cloud.GetComponent<TweenScale>();
		animScaleUp.Reset();
		animScaleDown.Reset();
		tween.Reset();
		
		if (activ) {
			
			toActiv = cloud.gameObject;
			
			animScaleUp.from = cloud.transform.localScale;
			animScaleUp.to = new Vector3(1f,1f,1f);
			animScaleUp.duration = 0.3f;
			animScaleUp.method = UITweener.Method.EaseInOut;
			animScaleUp.Play(true);
		} else {
			// A cloud whose first child sprite has alpha above 0.2 counts as currently shown. It
			// is sent HideForBuyClouds, a method that MenuGyro and MenuHover define.
			if (cloud.GetComponentInChildren<UISprite>().color.a > 0.2f) {            
				fromActiv = cloud.gameObject;
				fromActiv.SendMessage("HideForBuyClouds");
			}
			
			// Only clouds at exactly full scale 1 shrink, so clouds already at 0.6 are not
			// re-tweened.
			if (cloud.transform.localScale.x == 1f) {
				animScaleDown.from = cloud.transform.localScale;
				animScaleDown.to = new Vector3(0.6f,0.6f,1f);
				animScaleDown.duration = 0.4f;
				animScaleDown.method = UITweener.Method.EaseOut;
				animScaleDown.Play(true);
			}
		}
		
		tween.duration = 0.3f;
		tween.from = fromPos;
		tween.to = toPos;
		tween.method = UITweener.Method.EaseOut;
		tween.eventReceiver = gameObject;
		// Every moved cloud's position tween reports back to isStoped when it finishes.
		tween.callWhenFinished = "isStoped";
		tween.Play(true);
   	}
	
	void changeDepth() {
		isStop = true;
	}
	
	void isStoped() {
		// toActiv is the cloud that reached the active slot; ShowUpClouds makes it display its
		// unbought-part clouds.
		toActiv.SendMessage("ShowUpClouds");
        isStop = true;
	}
	
	public void OnBack() {
		GameManager.onPressEscapeBtn = null;
		// The loading screen calls OnEndClose once it has covered the view.
		UIManager.loadingScreen.Show(true, gameObject, "OnEndClose");
	}
	
	void OnEndClose() {
		_isClosing = true;
		
		// The parent shop is re-enabled and this window is moved off screen to y 2000. Then the
		// loading-screen hide calls ShowHelp with _isClosing set, which destroys the object.
		if (rootShop)
			rootShop.EnableShopWindow(true);
		
		
		this.gameObject.transform.localPosition = new Vector3(0, 2000, -30);
		UIManager.loadingScreen.Hide(true, gameObject, "ShowHelp");		
	}
	
	void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value) {
        cash.text = Game.userData.thoughts.ToString();		
		
		if (GameManager.isEnableRealShop) {
			// The add button is placed 10 units past the right edge of the cash label. For
			// example, x 50, relative width 3 and scale 20 give 50+60+10=120.
			btnAdd.transform.localPosition = new Vector3(cash.cachedTransform.localPosition.x + cash.relativeSize.x * cash.cachedTransform.localScale.x  + 10f, 0, 0);		
		} else {
			btnAdd.SetActiveRecursively(false);
		}
	}
	
	IEnumerator WaitAndShowHelp() {
		yield return new WaitForSeconds(0.7f);
		dogAnimation.StopAndResetFrame();
		dogAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate);
		dogAnimation.Play(0);
		isShowHelp = true;
	}

	public override void Show() {
		GameManager.onPressEscapeBtn = OnBack;
		_isClosing = false;		
        // This subscription is removed in ShowHelp's closing branch.
        Game.PlayerChangeThought += this.PlayerChangeThought;		
		Game.TriggerPlayerOpenMenu("gadgetry");
		
		if (rootShop)
			rootShop.EnableShopWindow(false);
		
		UIManager.loadingScreen.Hide(true, gameObject, "ShowHelp");
        ShopWindow.ShowShopBackground();
	}
	
	public void ShowHelp() {
		// Only the closing pass destroys the window and clears the static gadgetryShop reference.
		if (_isClosing) {
			isShowHelp = false;
			ShopWindow.gadgetryShop = null;
			
			Game.PlayerChangeThought -= this.PlayerChangeThought;			
			Destroy(gameObject);
		}
			
		// The tutorial runs only when the tutorial manager allows it and it has not yet run in
		// this window instance; each run increments and saves the display count.
		if (GameManager.tutorialManager.IsShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Gadgetry) && !isShowHelp) {
			TutorialData.TutorialItem tutorialItem = GameManager.tutorialManager.tutorialData.GetTutorialItem(TutorialData.TutorialItem.TutorialTypes.Gadgetry);
			if (tutorialItem != null) {
				lblDogTutorial.text = Localization.instance.Get("ttrl" + tutorialItem.type);
				tutorialItem.currentCount++;
				GameManager.tutorialManager.tutorialData.Save();				
			}
	        StartCoroutine(WaitAndShowHelp());
		}
	}
	
	/// <summary>
	/// When the dog animation ends, the help cloud is shown if no drag has happened. Otherwise it
	/// is hidden, the drag flag is cleared and isDidShow records that.
	/// </summary>
	void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		if (!isDragging) {
			if (!cloudHelp.active) {
				cloudHelp.SetActiveRecursively(true);
			}			
			isDidShow = false;			
		} else {
			if (cloudHelp.active) {
				cloudHelp.SetActiveRecursively(false);
			}
			isDragging = false;
			isDidShow = true;
		}
	}
	
	public void BuyFeature() {
		// This goes through the loading screen to ShowIdeasShopScreen, which opens IdeasShop with
		// this window as parent and moves this window off screen.
		UIManager.loadingScreen.Show(true, gameObject, "ShowIdeasShopScreen");	
	}
	
	void ShowIdeasShopScreen() {		
		IdeasShop.isCenterToMoney = true;
		
		UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop, this);		
		this.gameObject.transform.localPosition = new Vector3(0, 2000, 0);
		
		UIManager.loadingScreen.Hide(true, gameObject, "ShowHelp");		
	}
	
    public override void EnableShopWindow(bool b) {
        // The flag is ignored; the window is always brought back to its prefab position.
        this.gameObject.transform.localPosition = prefab.transform.localPosition;
    }
}
