/*
 * Sells a single unit of one boost type from the boost shop. Init finds the shop entry for
 * boostType whose pack holds exactly one item and shows its cost. OnBuy tries to buy that entry,
 * closes the owning BuyMedicine dialog if the purchase succeeds, and otherwise goes through the
 * loading screen to the ideas shop.
 */
using UnityEngine;

public class BuyMedicineItem : MonoBehaviour
{
    public BoostItem.BoostType boostType;
    public BuyMedicine buyMedicine;
    BoostShopData.ShopItem boostShopItem;
    public UILabel lblCost;

    public void Init()
    {
        BoostManager boostManager = GameManager.boostManager;
        // The first matching entry wins. If none matches, boostShopItem stays null and OnBuy does
        // nothing.
        foreach (BoostShopData.ShopItem item in boostManager.boostShopData.shopItems)
        {
            if (item.boostItem.type == boostType && item.countInPack == 1)
            {
                boostShopItem = item;
                lblCost.text = item.cost.ToString();
                break;
            }
        }
    }

    public void OnBuy()
    {
        if (boostShopItem != null)
        {
            bool canBuy = boostShopItem.BuyItem(true);
            if (canBuy)
            {
                buyMedicine.Close(true);
            }
            else
            {
				BuyFeature();
            }
        }
    }
	
	public void BuyFeature()
	{
		// The string names ShowIdeasShopScreen on this object, so the two must be renamed
		// together.
		UIManager.loadingScreen.Show(true,this.gameObject, "ShowIdeasShopScreen");
    }
	void ShowIdeasShopScreen()
	{
		IdeasShop.isCenterToMoney = true;
        buyMedicine.gameObject.SetActiveRecursively(false);
        // The hidden dialog is handed to IdeasShop as medicineShop.
        IdeasShop.medicineShop = buyMedicine;
        UIManager.ShowShopScreen<IdeasShop>(UIManager.IdeasShop, null);
	}
}
