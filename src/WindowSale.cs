/*
 * Modal purchase dialog for one vehicle part. ShowWindowSale takes over the escape key, stores the
 * part and the calling vehicle, fills icon, texts and cost, and raises the tint. When the real
 * shop is off, it dims and blocks the buy button if the player has too few thoughts. Buy spends
 * thoughts, marks the part equipped, has the vehicle redraw and refresh its clouds, then closes.
 * Without enough thoughts, Buy opens the ideas shop through the loading screen. Close hands the
 * escape key back to GadgetryManager.OnBack and lowers the tint.
 */
using UnityEngine;

public class WindowSale : ShopBase
{
    public UISprite icon;
    public UILabel partName;
    public UILabel partDesc;
    public UILabel cost;

    public Transform gadgetryScreen;

    [System.NonSerialized]
    public VehicleShop.Part part;
    private IGadgetry vehicle;

    public GameObject tintback;

    public UISlicedSprite btnBuy;

    // Use this for initialization
    
    void Awake()
    {
        // Starts hidden; ShowWindowSale or Show makes it visible.
        NGUITools.SetActive(gameObject, false);
    }
    
    void Start()
    {

    }

    public void ShowWindowSale(VehicleShop.Part buyPart, IGadgetry curVehicle, UIAtlas atlas)
    {
        GameManager.onPressEscapeBtn = new GameManager.OnPressEscapeBtn(Close);

        Game.TriggerPlayerOpenMenu("gadgetryItem");

        part = buyPart;
        vehicle = curVehicle;

        icon.atlas = atlas;
        icon.spriteName = buyPart.iconName;
        icon.MakePixelPerfect();
        partName.text = Localization.instance.Get(buyPart.partTitle);
        // The description key is the title key with "Desc" appended.
        partDesc.text = Localization.instance.Get(buyPart.partTitle + "Desc");
        cost.text = buyPart.cost.ToString();

        NGUITools.SetActive(gameObject, true);

        tintback.GetComponent<BoxCollider>().enabled = true;
        // The tint moves forward to z -13 at 0.9 alpha; Close puts it back to z -3 at 0.6 alpha.
        tintback.transform.localPosition = new Vector3(0, 0, -13);
        tintback.gameObject.GetComponent<UISprite>().alpha = 0.9f;

        if (!GameManager.isEnableRealShop)
        {
            // E.g. 40 thoughts against a cost of 50 gives a 0.3 alpha button with its collider
            // off; with the real shop on, the button keeps its previous state.
            if (Game.userData.thoughts < part.cost)
            {
                btnBuy.cachedTransform.parent.GetComponent<BoxCollider>().enabled = false;
                btnBuy.color = new Color(1, 1, 1, 0.3f);
            }
            else
            {
                btnBuy.cachedTransform.parent.GetComponent<BoxCollider>().enabled = true;
                btnBuy.color = new Color(1, 1, 1, 1);
            }
        }
    }

    public override void Show()
    {
        // Включение Окна
        NGUITools.SetActive(gameObject, true);

        tintback.GetComponent<BoxCollider>().enabled = true;
    }

    public void Buy()
    {
        // Rechecked here because with the real shop on, the button stays pressable regardless of
        // funds.
        if (Game.userData.thoughts >= part.cost)
        {
            part.isEquip = true;
            vehicle.ShowBoughtParts();
            vehicle.HidePartCloud(part.type);
            vehicle.ShowForBuyClouds(true);
            // The cost is passed negated, so the thoughts total goes down.
            Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, -part.cost);
            Game.TriggerPlayerBuyUpgrade(part.cost);
            Close();
        }
        else
        {
            BuyFeature();
        }
    }

    public void Close()
    {
        var gadgetryManager = gadgetryScreen.gameObject.GetComponent<GadgetryManager>();
        GameManager.onPressEscapeBtn = gadgetryManager.OnBack;
        // Отключение окна
        NGUITools.SetActive(gameObject, false);
        tintback.GetComponent<BoxCollider>().enabled = true;
        tintback.transform.localPosition = new Vector3(0, 0, -3);
        tintback.gameObject.GetComponent<UISprite>().alpha = 0.6f;
    }

    public void BuyFeature()
    {
        // Passes this object and the name ShowIdeasShopScreen to the loading screen.
        UIManager.loadingScreen.Show(true, gameObject, "ShowIdeasShopScreen");
    }

    void ShowIdeasShopScreen()
    {
        GameManager.onPressEscapeBtn = null;
        var shop = gadgetryScreen.gameObject.GetComponent<ShopBase>();

        IdeasShop.isCenterToMoney = true;

        UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop, this);
        // The gadgetry screen's shop is moved 2000 units up while the ideas shop is shown.
        shop.transform.localPosition = new Vector3(0, 2000, 0);
    }

    public override void EnableShopWindow(bool b)
    {
        // Only true restores the escape handler and re-enables the gadgetry window; false does
        // nothing here.
        if (b)
        {
            GameManager.onPressEscapeBtn = new GameManager.OnPressEscapeBtn(Close);
            var gadgetryManager = gadgetryScreen.gameObject.GetComponent<GadgetryManager>();
            gadgetryManager.EnableShopWindow(true);
        }
    }
}
