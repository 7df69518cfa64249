/*
 * Handles two paid features on the game over screen, kid mode and multiplied ideas. Start shows
 * their prices. The first LateUpdate runs CheckBoughtFeature, which sets the kid mode button to
 * toggle or to buy, shows whether ideas were bought, and stores the parent GameOverManager that
 * ActiveKidMode later uses. Purchases go to the real money shop manager, which is handed this
 * instance through a static field.
 */
using System;
using UnityEngine;

public class ButtonsFeature : MonoBehaviour 
{
	public UILabel lblOnOffKids;
	public UICheckbox btnKidmode;
	public UIButtonMessage invokerKidsMode;
	public Transform lightKidsMode;
	
	public GameObject btnTripleIdea;
	public BoxCollider tripleIdeaCollider;
	public GameObject lblBuyIdeas;
	public GameObject lblActiveIdeas;
	public UISlicedSprite chekedSprite;
	
	public UILabel lblKidsMode;
	public UILabel lblMultyIdea;
	
	private bool isCheckIdeaFeature;
	private GameOverManager gameOverScreen;
	
	
	void Start()
	{
		float valKid = 2.99f;
		float valMult = 2.99f;
		
		valMult = GameManager.realMoneyShopManager.multyIdea.cost;
		valKid = GameManager.realMoneyShopManager.kidMode.cost;
		
		// The float cost is printed as is, so a cost of 2.99 shows "$ 2.99".
		lblMultyIdea.text = "$ " + valMult.ToString();
		lblKidsMode.text = "$ " + valKid.ToString();
	}
	
	public void CheckBoughtFeature()
	{
		// gameOverScreen is first set here, and ActiveKidMode depends on this call having run.
		gameOverScreen = transform.parent.GetComponent<GameOverManager>();
		gameOverScreen.CheckFreeIdeasButton();
		
		if(GameManager.realMoneyShopManager.kidMode.type.isBuy)
		{
			if(GameManager.isActiveKidMode)
				{
					lblOnOffKids.text = "ON";
					gameOverScreen.btnShop.SetActiveRecursively(false);
					lightKidsMode.gameObject.active = true;
				}else
				{
					lblOnOffKids.text = "Off";
					gameOverScreen.btnShop.SetActiveRecursively(true);
					gameOverScreen.CheckGadgetryWarning();
					lightKidsMode.gameObject.active = false;
				}
			// functionName picks the method the kid mode button sends: ActiveKidMode once bought,
			// BuyFeature before that.
			invokerKidsMode.functionName = "ActiveKidMode";
			chekedSprite.enabled = true;
			btnKidmode.checkSprite.enabled = false;			
		}else
		{
			invokerKidsMode.functionName = "BuyFeature";
			chekedSprite.enabled = false;
			lightKidsMode.gameObject.active = false;
		}
		
		
		if(GameManager.realMoneyShopManager.multyIdea.type.isBuy)
		{
			lblBuyIdeas.SetActiveRecursively(false);
			lblActiveIdeas.active = true;
			tripleIdeaCollider.enabled = false;
		}else
		{
			lblBuyIdeas.SetActiveRecursively(true);
			lblActiveIdeas.active = false;
			tripleIdeaCollider.enabled = true;			
		}
		isCheckIdeaFeature = true;
	}
	
	public void BuyItem(RealMoneyShopItem item)
	{
		// Quitting is blocked while the purchase runs, and the product ID is passed in lower case.
		GameManager.canQuit = false;
		RealMoneyShopManager.buttonsFeature = this;
		GameManager.realMoneyShopManager.PurchaseProduct(item.googlePlayID.ToLower());
		
	}
	
	private RealMoneyShopItem GetShopItem(RealMoneyShopItemType.ItemType type)
	{
		if(type == RealMoneyShopItemType.ItemType.KidMode)
		{
			return GameManager.realMoneyShopManager.kidMode;
		}else if(type == RealMoneyShopItemType.ItemType.MultyIdea)
		{
			return GameManager.realMoneyShopManager.multyIdea;
		}
		return null;
	}
	
	private void BuyFeature(GameObject btn)
	{
		RealMoneyShopItem item = null;
		// A button whose parent has the kid mode checkbox's name buys kid mode; any other button
		// buys multiplied ideas.
		if(btn.transform.parent.name == btnKidmode.name)
		{
			item = GetShopItem(RealMoneyShopItemType.ItemType.KidMode);
		}else
		{
			item = GetShopItem(RealMoneyShopItemType.ItemType.MultyIdea);
		}
		
		BuyItem(item);
	}
	
	void ShowIdeasShopScreen()
	{		
		UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop,null);
	}
	
	void ActiveKidMode()
	{
		// Toggles kid mode and the matching shop button and light, and does nothing before kid
		// mode is bought.
		if(!GameManager.realMoneyShopManager.kidMode.type.isBuy)
			return;
		
		if(GameManager.isActiveKidMode)
		{
			GameManager.DisactivateKidMode();
			lblOnOffKids.text = "Off";
			chekedSprite.enabled = true;			
			gameOverScreen.btnShop.SetActiveRecursively(true);
			gameOverScreen.CheckGadgetryWarning();
			lightKidsMode.gameObject.active = false;
		}else
		{			
			GameManager.ActivateKidMode();
			lblOnOffKids.text = "ON";
			gameOverScreen.btnShop.SetActiveRecursively(false);
			lightKidsMode.gameObject.active = true;
		}
		gameOverScreen.CheckFreeIdeasButton();
	}
	
	void LateUpdate()
	{
		// CheckBoughtFeature sets isCheckIdeaFeature at its end, so this runs once.
		if(!isCheckIdeaFeature)
		{
			CheckBoughtFeature();			
		}
	}
}
