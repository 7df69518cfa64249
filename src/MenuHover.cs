/*
 * Applies the same bought-part and for-sale cloud scheme to the hover vehicle, which has three
 * parts: ram, turbine and wing. ShowBoughtParts enables the body sprite of each bought part. Each
 * unbought part can get a price cloud whose click opens windowSale. HideForBuyClouds and
 * ShowUpClouds toggle all unbought clouds at once. There is no foot-device cycling here.
 */
using System;
using UnityEngine;

public class MenuHover : MonoBehaviour, IGadgetry {
	GameObject hand;
	GameObject body;
	GameObject carcass;
	public GameObject ram;
	public GameObject turbine;
	public GameObject wing;
	GameObject background;
	
	public VehicleShop hover;
	public GameObject iconAtlas;
	
	public GameObject ramCloud;
	public GameObject turboCloud;
	public GameObject wingCloud;

	
	public WindowSale windowSale;
	
	public UILabel lblName;
	public UILabel lblUpgrades;
	
	void Awake() {
		NGUITools.SetActive(ramCloud, false);
		NGUITools.SetActive(turboCloud, false);
		NGUITools.SetActive(wingCloud, false);
		
		// Ram and wing stay hidden until a bought part enables them; the turbine sprite is not
		// hidden here.
		ram.GetComponent<UISprite>().enabled = false;
		ram.GetComponent<UISprite>().MakePixelPerfect();
		
		wing.GetComponent<UISprite>().enabled = false;
		wing.GetComponent<UISprite>().MakePixelPerfect();		
	}
	
	void Start() {
		// Only bought parts are shown at start; the for-sale clouds stay hidden from Awake until
		// ShowForBuyClouds(true) runs.
		ShowBoughtParts();
	}
	
	public void ShowBoughtParts() {
		
		// The bought parts are read before SaveToJson runs.
		VehicleShop.Part[] boughtParts = hover.GetBuyParts();
		
		hover.SaveToJson();

		lblName.text = Localization.instance.Get(hover.nameVehicle);
		// The format receives the number of bought parts and the total part count.
		lblUpgrades.text = string.Format(Localization.instance.Get("vshpUpgrades"), hover.GetBuyPartsCount(), hover.parts.Length);
		
		foreach (VehicleShop.Part part in boughtParts) {
			if (part != null) {
				if (part.type == VehicleShop.Part.partType.Hover_turbine) {
					EnableUpgCloud(turbine, part);
				}
				if (part.type == VehicleShop.Part.partType.Hover_ram) {
					EnableUpgCloud(ram, part);
				}
				if (part.type == VehicleShop.Part.partType.Hover_wing) {
					EnableUpgCloud(wing, part);
				}
			}
		}
	}
	
	void EnableUpgCloud(GameObject upgCloud, VehicleShop.Part part) {
		UISprite icn = upgCloud.GetComponent<UISprite>();
		
		icn.spriteName = part.spriteName;
		icn.MakePixelPerfect();
		icn.enabled = true;		
	}
	
	/// <summary>
	/// This fills the cloud's icon, price and stored part the same way as the gyro menu, and needs
	/// children named icon, price and cloud.
	/// </summary>
	void ShowPart(VehicleShop.Part part, GameObject curCloud, bool Showed) {
			if (Showed) {
                NGUITools.SetActive(curCloud, true);
				UISprite icon	= curCloud.transform.FindChild("icon").gameObject.GetComponent<UISprite>();
			    icon.atlas 		= iconAtlas.GetComponent<UIAtlas>();
			    icon.spriteName = part.iconName;
                icon.MakePixelPerfect();
			    UILabel price 	= curCloud.transform.FindChild("price").gameObject.GetComponent<UILabel>();
			    price.text 		= part.cost.ToString();
			    GameObject cloud = curCloud.transform.FindChild("cloud").gameObject;
			    // Any earlier handler is removed first, so repeated shows keep a single click handler.
			    UIEventListener.Get(cloud).onClick -= onClickCloud;
			    UIEventListener.Get(cloud).onClick += onClickCloud;
			    VehiclePartClaster claster = cloud.GetComponent<VehiclePartClaster>();
			    claster.part = part;
			} else {
                NGUITools.SetActive(curCloud, false);
			}
	}
	
	void ShowPartCloud(VehicleShop.Part part, bool isShow) {
			// Non-hover part types match no case and are ignored.
			switch (part.type) {
				case VehicleShop.Part.partType.Hover_ram:
					ShowPart(part, ramCloud, isShow);
					break;
				case VehicleShop.Part.partType.Hover_turbine:
					ShowPart(part, turboCloud, isShow);
					break;
				case VehicleShop.Part.partType.Hover_wing:
					ShowPart(part, wingCloud, isShow);
					break;
			}
			
	}
	
	void onClickCloud(GameObject cloud) {
		VehiclePartClaster claster = cloud.GetComponent<VehiclePartClaster>();
		windowSale.ShowWindowSale(claster.part, this, iconAtlas.GetComponent<UIAtlas>());
	}
	
	/// <summary>
	/// Hides the cloud for one hover part type; other types do nothing.
	/// </summary>
	public void HidePartCloud(VehicleShop.Part.partType curPartType) {
		switch (curPartType) {
			case VehicleShop.Part.partType.Hover_ram:
                NGUITools.SetActive(ramCloud, false);
				break;
			case VehicleShop.Part.partType.Hover_turbine:
                NGUITools.SetActive(turboCloud, false);
				break;
			case VehicleShop.Part.partType.Hover_wing:
                NGUITools.SetActive(wingCloud, false);
				break;
		}
	}
	
	/// <summary>
	/// Null entries in the unbought list are skipped.
	/// </summary>
	public void ShowForBuyClouds(bool show) {
		Stone.Array<VehicleShop.Part> parts = hover.GetUnbuyParts();
		for (int i=0; i<parts.Count; i++) {
			VehicleShop.Part part = parts.Items[i];
			if (part != null) {
		        ShowPartCloud(part, show);
			}
		}
	}
	
	public void Test() {
	}
	
	/// <summary>
	/// The method is private, but Unity's SendMessage still reaches it by name.
	/// </summary>
	void HideForBuyClouds() {
		ShowForBuyClouds(false);
	}
	
	void ShowUpClouds() {
		ShowForBuyClouds(true);
	}
}
