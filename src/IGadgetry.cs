/// <summary>
/// A garage vehicle screen: bought parts and the price clouds of parts for sale.
/// </summary>
public interface IGadgetry
{
	void ShowBoughtParts();
	void HidePartCloud(VehicleShop.Part.partType curPartType);
	void ShowForBuyClouds(bool show);
}
