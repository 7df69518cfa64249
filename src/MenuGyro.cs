/*
 * Shows the gyro vehicle's bought parts on its body sprites, and offers each unbought part as a
 * clickable price cloud that opens a sale window. ShowBoughtParts saves the VehicleShop, fills the
 * name and upgrade labels, enables a sprite for each bought part, and records owned foot devices
 * (wheels, skis, pogo) in _footTypes. When more than one foot device is owned, Update cycles them
 * every footShowDeltaTime seconds. ShowForBuyClouds walks GetUnbuyParts and shows or hides the
 * matching cloud. HideForBuyClouds and ShowUpClouds are the message names GadgetryManager sends to
 * rotating clouds.
 */
using System;
using UnityEngine;

public class MenuGyro : MonoBehaviour, IGadgetry {
	GameObject hand;
	GameObject body;
	GameObject carcass;
	public GameObject background;
	public GameObject pogo;
	public GameObject propeller;
	public GameObject skis;
	public GameObject wheels;
	public GameObject attractor;
	public GameObject birdthrower;
	public GameObject box;
	public VehicleShop gyro;
	
	public GameObject iconAtlas;	
	
	public GameObject attrCloud;
	public GameObject birdThrowCloud;
	public GameObject pogoCloud;
	public GameObject wheelsCloud;
	public GameObject skisCloud;
	public GameObject propellerCloud;
	public GameObject boxCloud;
	
	public WindowSale windowSale;
	
	private int _currentFoot;
	private bool _isUpdateFoot;
	private float _footShowTime;
	
	public UILabel nameVehicle;
	public UILabel lblUpgrades;
	
	public float footShowDeltaTime = 2f;
	private int _footDeviceCount;
	/// <summary>
	/// Codes are 0 for wheels, 1 for skis and 2 for pogo; _footDeviceCount gives how many entries
	/// are valid.
	/// </summary>
	private int[] _footTypes = new int[3];
	
	void Awake() {	  		
		// All clouds start hidden; Start then shows the ones for unbought parts.
		NGUITools.SetActive(attrCloud, false);
		NGUITools.SetActive(birdThrowCloud, false);
		NGUITools.SetActive(pogoCloud, false);
		NGUITools.SetActive(wheelsCloud, false);
		NGUITools.SetActive(skisCloud, false);
		NGUITools.SetActive(propellerCloud, false);
		NGUITools.SetActive(boxCloud, false);		
	}
	
	void Start() {		
		_currentFoot = 0;
		_isUpdateFoot = false;
		_footShowTime = 0f;
		_footDeviceCount = 0;
		
		ShowBoughtParts();
		
		ShowForBuyClouds(true);
	}
	
	void ShowFootDevice(int index) {
		_currentFoot = index;
		
		// A single wrap is enough for the callers, which pass count-1 or current+1. For example,
		// with 3 devices, index 3 becomes 0.
		if (_currentFoot >= _footDeviceCount) {
			_currentFoot -= _footDeviceCount;
		}
		
		// All three foot sprites are hidden first, so exactly one of them shows afterwards.
		wheels.GetComponent<UISprite>().enabled = false;
		skis.GetComponent<UISprite>().enabled = false;		
		pogo.GetComponent<UISprite>().enabled = false;
		
		// Index refers to the owned foot devices in the order they were found.
		switch (_footTypes[_currentFoot]) {
			case 0: wheels.GetComponent<UISprite>().enabled = true; break;
			case 1: skis.GetComponent<UISprite>().enabled = true; break;
			case 2: pogo.GetComponent<UISprite>().enabled = true; break;
		}
	}
	
	void Update() {
		if (_isUpdateFoot) {
			// The interval is subtracted instead of resetting the timer, so leftover time carries
			// over. For example, 2.05 with a 2-second interval leaves 0.05.
			if (_footShowTime > footShowDeltaTime) {
				ShowFootDevice(_currentFoot+1);
				_footShowTime -= footShowDeltaTime;
			}
			
			_footShowTime += Time.deltaTime;
		}
	}
	
	void EnableUpgCloud(GameObject upgCloud, VehicleShop.Part part) {
		UISprite icn = upgCloud.GetComponent<UISprite>();
		
	    icn.spriteName = part.spriteName;
		icn.MakePixelPerfect();
		icn.enabled = true;		
	}
	
	public void ShowBoughtParts() {
		_footDeviceCount = 0;
		
        // The VehicleShop is saved before the bought parts are read.
        gyro.SaveToJson();

		VehicleShop.Part[] boughtParts = gyro.GetBuyParts();
		
		nameVehicle.text = Localization.instance.Get(gyro.nameVehicle);
		// The format receives the number of bought parts and the total part count.
		lblUpgrades.text = string.Format(Localization.instance.Get("vshpUpgrades"), gyro.GetBuyPartsCount(), gyro.parts.Length);
		
		foreach (VehicleShop.Part part in boughtParts) {
			if (part != null) {
				if (part.type == VehicleShop.Part.partType.Gyro_wheels) {
					EnableUpgCloud(wheels, part);
					_footTypes[_footDeviceCount++] = 0;
				}
				if (part.type == VehicleShop.Part.partType.Gyro_skis) {
					EnableUpgCloud(skis, part);
					_footTypes[_footDeviceCount++] = 1;
				}
				if (part.type == VehicleShop.Part.partType.Gyro_box) {
					EnableUpgCloud(box, part);
				}
				if (part.type == VehicleShop.Part.partType.Gyro_attractor) {
					EnableUpgCloud(attractor, part);
				}
				if (part.type == VehicleShop.Part.partType.Gyro_birdthrower) {
					EnableUpgCloud(birdthrower, part);
				}
				if (part.type == VehicleShop.Part.partType.Gyro_propeller) {
					EnableUpgCloud(propeller, part);
				}
				if (part.type == VehicleShop.Part.partType.Gyro_pogo) {
					EnableUpgCloud(pogo, part);
					_footTypes[_footDeviceCount++] = 2;
				}				
			}							
		}
		
		
		
		// Cycling starts from the last device found. For example, with 2 devices it shows index 1,
		// then wraps to 0 after the interval.
		if (_footDeviceCount > 1) {//если только 1 тип оборудования то не надо анимировать
			_isUpdateFoot = true;
	        _footShowTime = 0f;			
	        ShowFootDevice(_footDeviceCount-1);
		} else
			_isUpdateFoot = false;
	}
	
	void ShowCloud(VehicleShop.Part part, GameObject curCloud, bool show) {
			if (show) {
                NGUITools.SetActive(curCloud, true);
                curCloud.transform.localPosition += new Vector3(0, 0, -0.000001f);
                // The cloud must have children named icon, price and cloud.
                UISprite icon	= curCloud.transform.FindChild("icon").gameObject.GetComponent<UISprite>();
			    icon.atlas 		= iconAtlas.GetComponent<UIAtlas>();
			    icon.spriteName = part.iconName;
                icon.MakePixelPerfect();
			    UILabel price 	= curCloud.transform.FindChild("price").gameObject.GetComponent<UILabel>();
			    price.text 		= part.cost.ToString();
			    GameObject cloud = curCloud.transform.FindChild("cloud").gameObject;			    
			    // The click handler is re-attached on each show, keeping a single subscription.
			    UIEventListener.Get(cloud).onClick -= onClickCloud;
			    UIEventListener.Get(cloud).onClick += onClickCloud;
			    VehiclePartClaster claster = cloud.GetComponent<VehiclePartClaster>();
			    // The part is stored on the clicked object so onClickCloud can get it back.
			    claster.part = part;
			} else {
                NGUITools.SetActive(curCloud, false);
			}
	}
	
	void ShowPartCloud(VehicleShop.Part part, bool isShow) {
			// Part types that belong to other vehicles match no case and are ignored.
			switch (part.type) {
				case VehicleShop.Part.partType.Gyro_attractor:
                    ShowCloud(part, attrCloud, isShow);
					break;
				case VehicleShop.Part.partType.Gyro_birdthrower:
                    ShowCloud(part, birdThrowCloud, isShow);
					break;
                case VehicleShop.Part.partType.Gyro_box:
                    ShowCloud(part, boxCloud, isShow);
					break;
				case VehicleShop.Part.partType.Gyro_pogo:
                    ShowCloud(part, pogoCloud, isShow);
					break;
				case VehicleShop.Part.partType.Gyro_propeller:
                    ShowCloud(part, propellerCloud, isShow);
					break;
                case VehicleShop.Part.partType.Gyro_skis:
                    ShowCloud(part, skisCloud, isShow);
                    break;
                case VehicleShop.Part.partType.Gyro_wheels:
                    ShowCloud(part, wheelsCloud, isShow);
                    break;
			}
			
	}
	
	void onClickCloud(GameObject cloud) {
		VehiclePartClaster claster = cloud.GetComponent<VehiclePartClaster>();		
		// This menu is passed as the IGadgetry owner along with the icon atlas.
		windowSale.ShowWindowSale(claster.part, this, iconAtlas.GetComponent<UIAtlas>());
	}
	
	/// <summary>
	/// Hides one cloud by part type; part types that belong to other vehicles are ignored.
	/// </summary>
	public void HidePartCloud(VehicleShop.Part.partType curPartType) {
		switch (curPartType) {
            case VehicleShop.Part.partType.Gyro_attractor:
                NGUITools.SetActive(attrCloud, false);
                break;
			case VehicleShop.Part.partType.Gyro_birdthrower:
                NGUITools.SetActive(birdThrowCloud, false);
				break;
			case VehicleShop.Part.partType.Gyro_box:
                NGUITools.SetActive(boxCloud, false);
				break;
			case VehicleShop.Part.partType.Gyro_pogo:
                NGUITools.SetActive(pogoCloud, false);
				break;
			case VehicleShop.Part.partType.Gyro_propeller:
                NGUITools.SetActive(propellerCloud, false);
				break;
			case VehicleShop.Part.partType.Gyro_skis:
                NGUITools.SetActive(skisCloud, false);
				break;
            case VehicleShop.Part.partType.Gyro_wheels:
                NGUITools.SetActive(wheelsCloud, false);
                break;
		}
	}
	
	public void ShowForBuyClouds(bool show) {
		// Only the first Count items are read, and null entries are skipped.
		Stone.Array<VehicleShop.Part> parts = gyro.GetUnbuyParts();
		for (int i=0; i<parts.Count; i++) {
			VehicleShop.Part part = parts.Items[i];
			if (part != null) {
		        ShowPartCloud(part, show);
			}
		}
	}
	
	public void Test() {
	}	
	
	public void HideForBuyClouds() {
		ShowForBuyClouds(false);
	}
	
	void ShowUpClouds() {
		ShowForBuyClouds(true);
	}
}
