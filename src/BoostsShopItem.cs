/*
 * One boost row: a successful buy refreshes the parent shop's labels and shows a notice, and a
 * failed buy sends the player to the ideas shop through the parent.
 */
using UnityEngine;

public class BoostsShopItem : MonoBehaviour 
{
	public BoostShopData.ShopItem boost;	
	public UILabel labelBoost;
	
	public BoostsShop boostsShop;
	
	
	public void OnBuy()
	{
		if(boost != null)
		{			
			if(boost.BuyItem())
			{
				boostsShop.UpdateLabels();			
				UIManager.CreateAndShowBuyNoticeDialog(boost);
				return;
			}else
			{				
				boostsShop.BuyFeature();
				return;
			}
		}
	}
	
	public void UpdateLeftLabels()
	{
		labelBoost.text = boost.boostItem.currentPlayerCount.ToString() + " left";
	}
}
