/*
 * Real-money shop window that lists the items held by the RealMoneyShopManager and greys out the
 * ones already bought. Show registers the window with the manager, arranges the backgrounds and
 * panel, and builds one row per item. To build a row it writes the item's text and icon onto the
 * shared template widgets and then clones itemShop. It also remembers the buy buttons of the
 * kid-mode row and the "icon_idea" row so that UpdateAfterBuy can disable them. Closing runs
 * through the loading screen: OnClose fades it in, its callback OnCloseEndShowLoading restores the
 * previous shop state and fades it out, and OnFinishClose destroys the window. The static
 * centering flags and medicineShop are set from outside before Show and reset during closing.
 */
using UnityEngine;

public class IdeasShop : ShopBase
{
    internal bool CleanResources;
    public IdeaShopItem itemShop;
    public UIGrid gridIdeas;
    public UILabel title;
    public UILabel desc;
    public UISprite icon;
    public UILabel count;
    public UISprite updatePurchase;
    public UILabel price;
    public GameObject btnBuy;
    public UILabel cashIdea;
    public UILabel lPurchased;
    public UISprite idea3x;
	public SpringPanel movePanel;
    private RealMoneyShopItem[] ideas;
    private IdeaShopItem[] ideasShopItems;
    private UIAtlas atlasBase;
    private Transform btnBuyKids;
	private Transform btnBuyMultyIdeas;
    private bool isShowIdeas = false;
	public static bool isCenterToMoney = false;
	public static bool isCenterToKidMod = false;
	public static BuyMedicine medicineShop = null;

    private bool _isBuyAnything = false;

    public void EnableShop(bool yes)
    {
        if (this.gameObject.active != yes)
            NGUITools.SetActive(this.gameObject, yes);
    }

    public override void EnableShopWindow(bool yes)
    {
        if (this.gameObject.active != yes)
            NGUITools.SetActive(this.gameObject, yes);
    }

    public override void Show()
    {
        // Escape is routed to OnClose while the shop is open.
        GameManager.onPressEscapeBtn = OnClose;
        RealMoneyShopManager.ideaShop = this;
        _isBuyAnything = false;

        ShopWindow.ShowShopBackground();

        // When the shop is opened over the medicine shop, the shop background is brought forward
        // instead of hiding the dynamic background; OnCloseEndShowLoading reverses whichever was
        // done.
        if (medicineShop == null)
        {
            ShopWindow.HideDynamicBackground();
        }
        else
        {
            ShopWindow.ForwardShopBackground(true);
        }

        ChangeSizePanel();
        Activate();
        // The icon's original atlas and the description position are captured once, before the
        // loop changes them, so ordinary items can return to them.
        atlasBase = icon.atlas;
        Vector3 descPosition = desc.cachedTransform.localPosition;

        Game.TriggerPlayerOpenMenu("ideaShop");
        cashIdea.text = Game.userData.thoughts.ToString();
        count.text = string.Empty;
        lPurchased.enabled = false;

        // The template stays hidden; each row is a clone taken after the loop writes the shared
        // widgets below.
        if (itemShop.transform.gameObject.active == true)
            NGUITools.SetActive(itemShop.transform.gameObject, false);

        ideas = GameManager.realMoneyShopManager.items;
        ideasShopItems = new IdeaShopItem[ideas.Length];

        if (ideas.Length > 0)
        {
            for (int i = 0; i < ideas.Length; i++)
            {
                if (ideas[i] != null)
                {
                    bool isKidsModeItem = false;
                    bool isThoughtItem = false;

                    desc.text = Localization.instance.Get(ideas[i].localisationKey);

                    float cost = 0;
                    cost = ideas[i].cost;
                    // Price label, for example a cost of 0.99 shows "$ 0.99".
                    price.text = "$ " + cost.ToString();

                    // Thoughts items write the count only when it is positive; otherwise the label
                    // keeps what an earlier item left. MultyIdea items take their title from the
                    // localisation key with "Title" appended.
                    switch (ideas[i].type.type)
                    {
                        case RealMoneyShopItemType.ItemType.KidMode:
                            title.text = string.Empty;
                            count.text = string.Empty;
                            break;
                        case RealMoneyShopItemType.ItemType.MultyIdea:
                            title.text = Localization.instance.Get(ideas[i].localisationKey + "Title");
                            count.text = string.Empty;
                            break;
                        case RealMoneyShopItemType.ItemType.Thoughts:
                            title.text = string.Empty;
							if (ideas [i].count > 0)
							{
								count.text = ideas [i].count.ToString ();
							}
                            break;
                    }

                    // The sprite name picks the layout. "icon_idea" uses the idea3x atlas.
                    // "icon_kidsmode_lock" also hides the title and moves the description to y
                    // times -1.5, so y 20 becomes -30. Every other sprite restores the base atlas,
                    // shows the title and sets the description 6 units below its captured
                    // position.
                    if (ideas[i].spriteName == "icon_idea")
                    {
                        icon.atlas = idea3x.atlas;
                        icon.spriteName = ideas[i].spriteName;
                        isThoughtItem = true;
                    }
                    else
                    {
                        if (ideas[i].spriteName == "icon_kidsmode_lock")
                        {
                            title.enabled = false;
                            desc.cachedTransform.localPosition = new Vector3(descPosition.x, descPosition.y * (-1.5f), descPosition.z);
                            icon.atlas = idea3x.atlas;
                            icon.spriteName = ideas[i].spriteName;
                            isKidsModeItem = true;
                        }
                        else
                        {
                            title.enabled = true;
                            desc.cachedTransform.localPosition = descPosition - new Vector3(0, 6, 0);
                            icon.atlas = atlasBase;
                            icon.spriteName = ideas[i].spriteName;
                        }
                    } 

                    icon.MakePixelPerfect();
                    // After MakePixelPerfect the icon is pinned at z -0.23 and keeps its x and y.
                    icon.cachedTransform.localPosition = new Vector3(icon.cachedTransform.localPosition.x, icon.cachedTransform.localPosition.y, -0.23f);

                    // The template is pointed at this item and this shop before cloning, so the
                    // clone starts with these values.
                    itemShop.item = ideas[i];
                    itemShop.ideasShop = this;

                    GameObject item = NGUITools.AddChild(itemShop.transform.parent.gameObject, itemShop.transform.gameObject);
                    // Rows are named by their 1-based position, for example item1, item2.
                    item.name = "item" + (i + 1);
                    ideasShopItems[i] = item.GetComponent<IdeaShopItem>();
                    if (isKidsModeItem)
                    {
                        // The clone's "btnBuy" child is stored; if more than one row matches, the
                        // last one found is kept.
                        btnBuyKids = item.transform.FindChild("btnBuy");
                    }
					if (isThoughtItem)
					{
						// The "icon_idea" row's button is the one UpdateAfterBuy disables for a
						// bought MultyIdea item.
						btnBuyMultyIdeas = item.transform.FindChild("btnBuy");
					}
                }
            }
        }
        gridIdeas.Reposition();
        isShowIdeas = true;
        transform.localPosition = new Vector3(0, 0, -46);
        if (rootShop != null)
        {
            rootShop.EnableShopWindow(false);
        }

        // Run at opening as well, so items bought earlier already show as purchased.
        UpdateAfterBuy();

        // isShowIdeas is true at this point, so the OnFinishClose callback does nothing after this
        // fade-out.
        UIManager.loadingScreen.Hide(true, gameObject, "OnFinishClose");
    }

    public void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
    {
        // The handler ignores its arguments and rereads the player's total.
        cashIdea.text = Game.userData.thoughts.ToString();
    }

	void ChangeSizePanel()
	{
		Transform panel = gridIdeas.transform.parent;
		UIPanel p = panel.GetComponent<UIPanel>();
		movePanel.enabled = true;
		// The clip width becomes 1.2 times the screen width, so 1024x768 gives 1228.8 by 768. The
		// cell width is multiplied by the aspect x on each call.
		p.clipRange = new Vector4(p.clipRange.x, p.clipRange.y, Screen.width * 1.2f, Screen.height);
		gridIdeas.cellWidth = gridIdeas.cellWidth * UIResizeByScreen.GetWindowAspect(false).x;
		// Kid-mode centering moves the target left by one cell and takes priority; money centering
		// moves it left by three cells.
		if(isCenterToKidMod)
		{
			movePanel.target = new Vector3(movePanel.target.x - gridIdeas.cellWidth, 0, 0);
			movePanel.enabled = true;
		}
		else
		{
			if (isCenterToMoney)
			{
				movePanel.target = new Vector3(movePanel.target.x - (gridIdeas.cellWidth * 3), 0, 0);
				movePanel.enabled = true;
			}
		}
	}

    public void UpdateAfterBuy()
    {
        _isBuyAnything = true;
        // For each bought KidMode or MultyIdea item, every child widget of the stored button is
        // set to alpha 0.4, the collider is turned off and the sibling "purchased" label is shown.
        // This depends on Show having found those buttons.
        for (int i = 0; i < ideas.Length; i++)
        {
            RealMoneyShopItemType type = ideas[i].type;
            if (type.isBuy)
            {
                if (type.type == RealMoneyShopItemType.ItemType.KidMode)
                {
                    for (int j = 0; j < btnBuyKids.childCount; j++)
                    {
                        UIWidget spriteGadg = btnBuyKids.GetChild(j).GetComponent<UIWidget>();
                        spriteGadg.color = new Color(1f, 1f, 1f, 0.4f);
                    }

                    btnBuyKids.GetComponent<BoxCollider>().enabled = false;
                    btnBuyKids.parent.FindChild("purchased").GetComponent<UILabel>().enabled = true;
                } 
                else 
				{
					if(type.type == RealMoneyShopItemType.ItemType.MultyIdea)
					{
						for (int j = 0; j < btnBuyMultyIdeas.childCount; j++)
						{
							UIWidget spriteGadg = btnBuyMultyIdeas.GetChild(j).GetComponent<UIWidget>();
							spriteGadg.color = new Color(1f, 1f, 1f, 0.4f);
						}
						
						btnBuyMultyIdeas.GetComponent<BoxCollider>().enabled = false;
						btnBuyMultyIdeas.parent.FindChild("purchased").GetComponent<UILabel>().enabled = true;
					}
				}
            }
        }
    }

    public void OnClose()
    {
        GameManager.onPressEscapeBtn = null;

        if (!_isBuyAnything)
        {
            Game.TriggerPlayerQuitFromIdiaShopWithoutBuy();
        }

        RealMoneyShopManager.ideaShop = null;

        _isBuyAnything = false;

		// Resetting the static flags stops the next opening from re-centering unless a caller sets
		// them again.
		isCenterToKidMod = false;
		isCenterToMoney = false;

        // BuyItem sets canQuit to false, and it is turned back on here.
        GameManager.canQuit = true;
        // Once the loading screen has faded in, it sends OnCloseEndShowLoading to this object.
        UIManager.loadingScreen.Show(true, gameObject, "OnCloseEndShowLoading");
    }

    void OnCloseEndShowLoading()
    {
        isShowIdeas = false;
        if (rootShop != null)
        {
            rootShop.EnableShopWindow(true);
        }
        else
        {
            if (medicineShop == null)
            {
                ShopWindow.ShowDynamicBackground();
            }
            else
            {
                ShopWindow.ForwardShopBackground(false);
            }

            ShopWindow.HideShopBackground();
        }

        // The window is moved 2000 units up, out of view, before the fade-out.
        transform.localPosition = new Vector3(0, 2000, 0);

        if (ShopWindow.boostsShop != null)
        {
            ShopWindow.boostsShop.UpdateLabels();
        }

        // A medicine shop that opened this window is reactivated, and the static reference is
        // cleared so later openings are not affected.
        if (medicineShop != null)
        {
            medicineShop.gameObject.SetActiveRecursively(true);
            medicineShop = null;
        }

        // Only when no boosts or gadgetry shop is open and the start screen is active does closing
        // run the bought-feature check (real shop enabled) or the gadgetry warning.
        if (ShopWindow.boostsShop == null && ShopWindow.gadgetryShop == null && UIManager.topPanel.startGameManager.gameObject.active)
        {
            if (GameManager.isEnableRealShop)
            {
                UIManager.topPanel.startGameManager.CheckBoughtFeature();
            }
            else
            {
                UIManager.topPanel.startGameManager.CheckGadgetryWarning();
            }
        }

        // Disactivate must be called here to remove the thought-change subscription added in Show.
        Disactivate();
        ShopWindow.ideasShop = null;
        UIManager.loadingScreen.Hide(true, gameObject, "OnFinishClose");
    }

    public void OnFinishClose()
    {
        // The window is destroyed only when it is no longer showing; unused assets are unloaded
        // only when there is no root shop.
        if (!isShowIdeas)
        {
            EnableShop(false);

            Destroy(gameObject);

            if (!rootShop)
                Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Обновления покупок на айфон линке.
    /// </summary>
    public void UpdatePurchase()
    {
        GameManager.realMoneyShopManager.RestoreCompletedTransactions();
    }

    public void BuyItem(RealMoneyShopItem item)
    {
        GameManager.canQuit = false;
        // The product id is sent in lower case.
        GameManager.realMoneyShopManager.PurchaseProduct(item.googlePlayID.ToLower());
    }

    public void Activate()
    {
        // Activate and Disactivate must run in pairs, or the handler is added more than once or
        // left attached.
        Game.PlayerChangeThought += PlayerChangeThought;
    }

    public void Disactivate()
    {
        Game.PlayerChangeThought -= PlayerChangeThought;
    }
}
