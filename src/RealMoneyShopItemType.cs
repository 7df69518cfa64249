/*
 * Which kind of real-money item an entry is, and whether it has been bought.
 */
using System;

[Serializable]
public class RealMoneyShopItemType
{
	public enum ItemType
	{
		KidMode,
		MultyIdea,
		Thoughts,
	}

	public ItemType type;
	public bool isBuy;
}
