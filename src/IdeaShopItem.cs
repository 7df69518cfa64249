/*
 * Passes a buy press for its item to the ideas shop when both are set.
 */
using UnityEngine;

public class IdeaShopItem : MonoBehaviour
{	
	public RealMoneyShopItem item = null;
	public IdeasShop ideasShop = null;
	
	public void OnBuy()
	{
		if ((item != null) && (ideasShop != null))
		{
			ideasShop.BuyItem(item);
		}
	}
}
