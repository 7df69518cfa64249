/*
 * Runs the main shop hub. It shows the player's thought balance, routes to the gadgetry, boosts
 * and ideas sub-shops, and manages a shared shop background. Opening and closing go through the
 * loading screen, which calls OnEndShow or OnEndHide back by name. Both of those hand DisableShop
 * to the loading screen's Hide, and DisableShop deactivates the window only when the shop is not
 * marked as shown. Awake stores the instance in the static shopWindow field, and the static
 * background helpers rely on it. The balance label refreshes on thought-change events while the
 * window is active.
 */
using UnityEngine;

public class ShopWindow : ShopBase
{
    public static ShopWindow shopWindow;
    public static GadgetryManager gadgetryShop;
    public static BoostsShop boostsShop;
    public static IdeasShop ideasShop;
    
    public MenuPanel topMenu;
    public UILabel cashIdea;
	public GameObject addBtn;
    
    private bool isShowShop = false;
    
    public UIAnchor btnBoostShop;
	public UIAnchor btnVehiclesShop;
	public UIAnchor btnIdeaShop;
	public GameObject buyWarning;
    public UILabel buyWarningUpgradesCount;
    
    public GameObject btnFreeIdeas;
    public GameObject background;
    private static GameObject _background;
    
    private bool _isEnableFreeIdeas;

    private static Material _fastBackground;
    
    private void Awake()
    {
        shopWindow = this;
        // The static copy lets the static background helpers reach this instance's background.
        _background = background;
        // OnDestroy removes this subscription.
        Game.PlayerChangeThought += PlayerChangeThought;
    }
    
    private void OnDestroy()
    {
        Game.PlayerChangeThought -= PlayerChangeThought;
    }
    
    private void Start () 
    {    
        // On screens wider than 1136 pixels, the balance label is moved 2 units up.
        if (Screen.width > 1136)
        {
           cashIdea.transform.localPosition = new Vector3(cashIdea.transform.localPosition.x, cashIdea.transform.localPosition.y + 2, cashIdea.transform.localPosition.z);
        }

        EnableShopWindow(false);
    }
	
	public void SetRealShopEnable(bool isEnableRealShop)
	{
	    // Without the real shop, the ideas button is hidden and the boost and vehicle buttons move
	    // to horizontal offsets of +0.29 and -0.29.
	    if (!isEnableRealShop)
	    {
	        btnIdeaShop.gameObject.SetActiveRecursively(false);
	        
			btnBoostShop.relativeOffset.x = 0.29f;
			btnBoostShop.relativeOffset.y = -0.02f;
			btnVehiclesShop.relativeOffset.x = -0.29f;
			btnVehiclesShop.relativeOffset.y = -0.02f;
	    }
	}
    
    public void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
    {
        // Events are ignored while the window is inactive.
        if (base.gameObject.active)
        {
            cashIdea.text = Game.userData.thoughts.ToString();
            SetAddBtnPos();
        }
    }
    
    public override void EnableShopWindow(bool enable)
    {
        if (this.gameObject.active != enable )
        {
            NGUITools.SetActive(this.gameObject, enable);
        }
        
	    // Applied on every call, including when disabling.
	    SetRealShopEnable(GameManager.isEnableRealShop);
        
        if (enable)
        {
            GameManager.onPressEscapeBtn = OnClose;
            
            cashIdea.text = Game.userData.thoughts.ToString();
            SetAddBtnPos();
        }
        
        // Counts the upgrades affordable with the current thoughts; the warning badge shows that
        // count and is hidden when it is zero.
        int countUpgradeItems = GameManager.gadgetryStorage.Check4AvaibleUpgrades(GameManager.userData.thoughts);
        
        buyWarningUpgradesCount.text = countUpgradeItems.ToString();
        buyWarning.SetActiveRecursively(countUpgradeItems > 0);
        
        // With free ideas enabled, the button follows kid mode: hidden in kid mode and shown
        // otherwise. Without free ideas, it is hidden only when the window is being enabled.
        if (_isEnableFreeIdeas)
        {
            if (GameManager.isActiveKidMode)
            {
                if (btnFreeIdeas.active)
                {
                    btnFreeIdeas.SetActiveRecursively(false);
                }
            }
            else
            {
                if (!btnFreeIdeas.active)
                {
                    btnFreeIdeas.SetActiveRecursively(true);
                }
            }
        }
        else
        {
            if (enable && btnFreeIdeas.active)
            {
                btnFreeIdeas.SetActiveRecursively(false);
            }
        }
    }
	
    internal static void ShowShopBackground()
    {
        if (!_background.active)
        {
            _background.SetActiveRecursively(true);
        }
        
        // On devices not flagged as fast, the animated offset script is switched off and a static
        // material is used instead. That material is loaded from Resources on first use and cached
        // in _fastBackground.
        if (!GameManager.IsFastDevice)
        {
            TextureOffsetXSinLayer3MaterialAnimation offsetScript = _background.GetComponent<TextureOffsetXSinLayer3MaterialAnimation>();
            offsetScript.enabled = false;
            _background.renderer.sharedMaterial = _fastBackground ?? (_fastBackground = (Material)Resources.Load("Materials/bg_gadgetry_fast"));
        }
    }

    internal static void ForwardShopBackground(bool isForward)
    { 
        if (isForward)
        {
            // Z -20 brings the background forward; false returns it to z 0.
            _background.transform.localPosition = new Vector3(_background.transform.localPosition.x, _background.transform.localPosition.y, -20);
        }
        else
        {
            _background.transform.localPosition = new Vector3(_background.transform.localPosition.x, _background.transform.localPosition.y, 0);  
        }
    }
    
    internal static void HideShopBackground()
    {
        if (_background.active)
        {
            _background.SetActiveRecursively(false);
        }
    } 
    
    public static void HideDynamicBackground()
	{			
        shopWindow.topMenu.startGameManager.gameObject.SetActiveRecursively(false);
        shopWindow.topMenu.startGameManager.dynamBg.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Restores the start-game view that HideDynamicBackground switched off, and parks the shop
    /// 2000 units below.
    /// </summary>
    public static void ShowDynamicBackground()
    {
        shopWindow.topMenu.startGameManager.EnableGameOver(true);
        shopWindow.topMenu.startGameManager.CheckGadgetryWarning();
        shopWindow.topMenu.startGameManager.CheckBoughtFeature();
        shopWindow.EnableDynamicBG(true);
		shopWindow.EnablePlayButton(true);
        shopWindow.cashIdea.text = string.Empty;
        shopWindow.gameObject.transform.localPosition = new Vector3(0, -2000, 0);
        
        shopWindow.SetAddBtnPos();
    }
    
    public override void Show()
    {
        EnableShopWindow(true);
        // The loading screen receives this object and the method name OnEndShow to call back.
        UIManager.loadingScreen.Show(true, gameObject, "OnEndShow");
    }
    
    private void OnEndShow()
    {
        ShowShopBackground();
    
        Game.TriggerPlayerOpenMenu("shopType");
        
        // Marked as shown before Hide so that the DisableShop callback keeps the window enabled.
        isShowShop = true;
        cashIdea.text = Game.userData.thoughts.ToString();
        SetAddBtnPos();
        gameObject.transform.localPosition = new Vector3(0, 0, -6);
        HideDynamicBackground();
        UIManager.loadingScreen.Hide(true, gameObject, "DisableShop");
        GameManager.tapJoyManager.GetTapPoints();
    }
    
    private void SetAddBtnPos()
    {
        if (GameManager.isEnableRealShop)
        {
            // Places the add button 10 units right of the balance text's end: a label at x 50,
            // width 1.5 relative units and scale 40 gives x 120.
            addBtn.transform.localPosition = new Vector3(cashIdea.transform.localPosition.x + cashIdea.relativeSize.x * cashIdea.cachedTransform.localScale.x + 10, 0, 0);
        }
        else
        {
            addBtn.SetActiveRecursively(false);
        }
    }
    
    private void OnGadgetry()
    {
        UIManager.loadingScreen.Show(true, gameObject, "ShowGargetryShopScreen");
    }

    private void OnBoosts()
    {
        UIManager.loadingScreen.Show(true, gameObject, "ShowBoostsShopScreen");
    }

    private void OnIdeasShop()
    {
        UIManager.loadingScreen.Show(true, gameObject, "ShowIdeasShopScreen");
    }
    
    private void OpenFreeIdeas()
    {
		if (GameManager.tapJoyManager != null)
		{
	  		GameManager.tapJoyManager.ShowOffers();
		}
    }
	
    private void OnClose()
    {
        GameManager.onPressEscapeBtn = null;
        UIManager.loadingScreen.Show(true, gameObject, "OnEndHide");
    }
    
    private void OnEndHide()
    {
        HideShopBackground();    
        
        // Cleared so that the DisableShop callback deactivates the window.
        isShowShop = false;
        topMenu.startGameManager.EnableGameOver(true);
		if (GameManager.isEnableRealShop)
        {
            topMenu.startGameManager.CheckBoughtFeature();
        }
        else
	    {
		    topMenu.startGameManager.CheckGadgetryWarning();
    	}
        
        GameOverManager.ShowEndGameMassage();
        EnableDynamicBG(true);
        EnablePlayButton(true);
        cashIdea.text = string.Empty;
        gameObject.transform.localPosition = new Vector3(0, -2000, 0);
        SetAddBtnPos();     
        UIManager.loadingScreen.Hide(true, gameObject, "DisableShop");  
    }
	
	public void EnableDynamicBG(bool yes)
	{
		if (topMenu.startGameManager.dynamBg.active != yes)
		{
			NGUITools.SetActive(topMenu.startGameManager.dynamBg, yes);
		}
	}
	
	public void EnablePlayButton (bool enable)
	{
		if (topMenu.startGameManager.btnPlay.active != enable ) 
		{
			NGUITools.SetActive(topMenu.startGameManager.btnPlay ,enable);
    	}
	}
    
    public void ShowGargetryShopScreen()
    {
        GameManager.tapJoyManager.GetTapPoints();
        // Sub-shops are created through UIManager with this window passed in, and each is kept in
        // its static field.
        gadgetryShop = UIManager.ShowShopScreen<GadgetryManager>(UIManager.GadgetryShop, this);
    }
    
    public void ShowIdeasShopScreen()
    {
        GameManager.tapJoyManager.GetTapPoints();
		IdeasShop.isCenterToMoney = true;
        ideasShop = UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop, this);
    }
    
    private void ShowBoostsShopScreen()
    {
        GameManager.tapJoyManager.GetTapPoints();
        boostsShop = UIManager.ShowShopScreen<BoostsShop>(UIManager.BoostShop, this);
    }
    
    public void BuyFeature()
    {
     	UIManager.loadingScreen.Show(true, gameObject, "ShowIdeasShopScreen");
    }
    
    private void DisableShop()
    {
        // Deactivates and unloads only when the shop was not reopened in between.
        if (!isShowShop)
        {
            EnableShopWindow(false);
            Resources.UnloadUnusedAssets();
        }
    }
}
