using System;

[Serializable]
public class RealMoneyShopItem
{
	public RealMoneyShopItemType type;
	public string googlePlayID;
	public string localisationKey;
	public string spriteName;
	public float cost;
	// Thoughts credited by a Thoughts item.
	public int count;
}
