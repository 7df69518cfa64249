/*
 * A boost shop screen built from the boost manager's shop data. Show fills the hidden template
 * row's shared labels, icon and fields for each item and then clones it, so each clone carries
 * that item's values, before laying out the grid and hiding the parent shop. It subscribes to
 * thought changes, which keep the balance label current, and OnClose unsubscribes. When the real
 * shop is off, buy buttons are dimmed and disabled for items priced above the balance. Closing and
 * opening the ideas shop both go through the loading screen, which calls methods here by name.
 * OnFinishClose destroys the object only after isShowBoosts is cleared.
 */
using UnityEngine;

public class BoostsShop : ShopBase 
{
	
	public BoostsShopItem itemShop;
    public UIGrid gridBoosts;
	public UILabel titleBoost;
	public UILabel descBoost;
	public UISprite iconBoost;
	public UILabel priceBoost;
	public GameObject btnBuy;	
	public UILabel leftBoost;
	public UILabel packBoost;
	public UILabel cashIdea;
	public GameObject packObj;
	public GameObject btnAdd;
	
	private BoostShopData.ShopItem[] boosts;
	private BoostsShopItem[] boostsShopItems;
	private Transform itemTransform;
	private bool isShowBoosts;	
	
	/// <summary>
	/// The cost of each item by index, matched to the row named "boost" + (index + 1).
	/// </summary>
	private int[] btnsBuy;	
	
	public void EnableShop(bool yes)
	{
		if(gameObject.active != yes)
				NGUITools.SetActive(gameObject,yes);
	}
	
	public override void Show()
	{
		GameManager.onPressEscapeBtn = OnClose;
		ShopWindow.ShowShopBackground();
		Game.PlayerChangeThought += PlayerChangeThought;
		itemTransform = itemShop.transform;
		
		Game.TriggerPlayerOpenMenu("shopConsumable");
		
		cashIdea.text = Game.userData.thoughts.ToString();
		if(GameManager.isEnableRealShop)
		{
			// Puts the add button 10 units right of the balance label's right edge: x + width ×
			// scale + 10. For example, x 50, relativeSize.x 3 and scale 20 give 120.
			btnAdd.transform.localPosition = new Vector3(cashIdea.transform.localPosition.x + (cashIdea.relativeSize.x* cashIdea.cachedTransform.localScale.x) + 10,0,0);
		}else{
			btnAdd.SetActiveRecursively(false);
		}
		
		// The template is kept inactive so it never shows as a grid row; each clone is activated
		// on its own.
		if(itemTransform.gameObject.active)
			NGUITools.SetActive(itemTransform.gameObject,false);
		
		boosts = GameManager.boostManager.boostShopData.shopItems;
		boostsShopItems = new BoostsShopItem[boosts.Length];
		btnsBuy = new int[boosts.Length];
		
		if(boosts.Length > 0)
		{			
			for(int i=0;i<boosts.Length;i++)
			{
				// A null entry gets no row, which leaves a null in boostsShopItems and a zero cost
				// in btnsBuy.
				if(boosts[i] != null)
				{
					titleBoost.text = Localization.instance.Get("bst" + boosts[i].boostItem.type.ToString());
					descBoost.text = Localization.instance.Get("bst" + boosts[i].boostItem.type.ToString() + "Desc");
					priceBoost.text = boosts[i].cost.ToString();					
					iconBoost.spriteName = boosts[i].boostItem.sprite;
					iconBoost.MakePixelPerfect();
					iconBoost.cachedTransform.localPosition = new Vector3(iconBoost.cachedTransform.localPosition.x,iconBoost.cachedTransform.localPosition.y,-0.01f);
					itemShop.boost = boosts[i];
					itemShop.labelBoost = leftBoost;
					itemShop.boostsShop = this;
					
					btnsBuy[i] = boosts[i].cost;
					
					// Every sibling widget of packBoost is shown when the pack holds more than one
					// boost, with a countInPack of 5 giving "x5", and hidden otherwise.
					Transform parent = packBoost.cachedTransform.parent;
					for(int j = 0;j < parent.childCount;j++)
					{
						UIWidget tempUIWidget = parent.GetChild(j).GetComponent<UIWidget>();						
						if(boosts[i].countInPack > 1)
						{
							tempUIWidget.enabled = true;
							packBoost.text = "x" + boosts[i].countInPack.ToString();
						}else
						{							
							tempUIWidget.enabled = false;
						}
					}
					
					if(boosts[i].boostItem.currentPlayerCount >= 1)
					{
						leftBoost.text = string.Format(Localization.instance.Get("lblBoostLeft"),boosts[i].boostItem.currentPlayerCount.ToString());
					}else
					{
						leftBoost.text = string.Empty;
					}
						
					GameObject item = NGUITools.AddChild(itemTransform.parent.gameObject,itemTransform.gameObject);
					NGUITools.SetActive(item,true);
					// Rows are named boost1, boost2 and so on, and UpdateBtnBuy finds each row by
					// that name.
					item.name = "boost" + (i+1).ToString();
					boostsShopItems[i] = item.GetComponent<BoostsShopItem>();
				}
			}
		}
		
		gridBoosts.Reposition();
		ChangeSizePanel();
		UpdateLabels();		
		
		isShowBoosts = true;
		if(rootShop)
			rootShop.EnableShopWindow(false);	
		// The hide calls back OnFinishClose, which does nothing here because isShowBoosts was just
		// set.
		UIManager.loadingScreen.Hide(true,this.gameObject,"OnFinishClose");
	}
	
	public void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
	{
		cashIdea.text = Game.userData.thoughts.ToString();
		btnAdd.transform.localPosition = new Vector3(cashIdea.transform.localPosition.x + (cashIdea.relativeSize.x* cashIdea.cachedTransform.localScale.x) + 10,0,0);
	}
	
	public void UpdateLabels()
	{
		foreach(BoostsShopItem item in boostsShopItems)
		{			
			// Only rows whose boost the player already owns refresh their remaining-count label.
			if(item != null && item.boost.boostItem.currentPlayerCount > 0)
				item.UpdateLeftLabels();
		}
		
		cashIdea.text = Game.userData.thoughts.ToString();
		btnAdd.transform.localPosition = new Vector3(cashIdea.transform.localPosition.x + (cashIdea.relativeSize.x* cashIdea.cachedTransform.localScale.x) + 10,0,0);
		
		if(!GameManager.isEnableRealShop)
			UpdateBtnBuy();
	}
	
	private void ChangeSizePanel()
	{
		UIPanel panel = gridBoosts.transform.parent.GetComponent<UIPanel>();
		// The clip width becomes 1.2 × the screen width. The cell width is multiplied by the
		// window aspect on each call, so it scales the current value.
		panel.clipRange = new Vector4(panel.clipRange.x,panel.clipRange.y,Screen.width * 1.2f,Screen.height);
		gridBoosts.cellWidth = gridBoosts.cellWidth * UIResizeByScreen.GetWindowAspect(false).x;
	}
	
	private void UpdateBtnBuy()
	{
		int cash = GameManager.userData.thoughts;
		
		
		for(int i=0;i<btnsBuy.Length;i++)
		{
			Transform btnBuyTransform = gridBoosts.transform.FindChild("boost" + (i+1).ToString()).FindChild("btnBuy");
			
			for(int j = 0;j<btnBuyTransform.childCount;j++)
			{
				UIWidget tempUIWidget = btnBuyTransform.GetChild(j).GetComponent<UIWidget>();
				// A cost above the balance disables the button's collider and draws its children
				// at 40% alpha. For example, a cost of 150 with 100 thoughts disables the button.
				if(btnsBuy[i] > cash)
				{				
					btnBuyTransform.GetComponent<BoxCollider>().enabled = false;	
					tempUIWidget.color = new Color(1,1,1,0.4f);
				}else
				{
					btnBuyTransform.GetComponent<BoxCollider>().enabled = true;
					tempUIWidget.color = new Color(1,1,1,1f);
				}
			}
			
		}
	}
	public void OnClose()
	{
		GameManager.onPressEscapeBtn = null;
		Game.PlayerChangeThought -= PlayerChangeThought;		
		UIManager.loadingScreen.Show(true,this.gameObject,"OnCloseEndShowLoading");
	}
	
	void OnCloseEndShowLoading()
	{
		isShowBoosts = false;		
		if(rootShop)
			rootShop.EnableShopWindow(true);	
		
		// The shop is moved 2000 units up, out of view, rather than deactivated, before the
		// loading screen hides.
		gameObject.transform.localPosition = new Vector3(0,2000,0);
		ShopWindow.boostsShop = null;
		UIManager.loadingScreen.Hide(true,this.gameObject,"OnFinishClose");
	}
	
	public void OnFinishClose()
	{
		// This also runs after the hide in Show, and the flag keeps the shop from being destroyed
		// at that point.
		if(!isShowBoosts)
		{
			EnableShop(false);
			Destroy(gameObject);
		}
	}
	
	public void BuyFeature()
	{
		UIManager.loadingScreen.Show(true,this.gameObject,"ShowIdeasShopScreen");
	}
	
	void ShowIdeasShopScreen()
	{
		IdeasShop.isCenterToMoney = true;
		UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop,this);
		// Moved out of view while the ideas shop is open; EnableShopWindow puts it back at the
		// prefab's position.
		gameObject.transform.localPosition = new Vector3(0,2000,0);
	}
	
	public override void EnableShopWindow(bool b)
    {
        gameObject.transform.localPosition = prefab.transform.localPosition;
        // The Escape handler is restored when the shop is shown again.
        if(b)GameManager.onPressEscapeBtn = OnClose;
    }
}
