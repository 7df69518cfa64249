/*
 * Draws one vehicle's bought upgrades on layered sprites and puts price clouds over the parts not
 * yet bought. ShowBoughtParts saves the shop to JSON, fills the name and the bought-of-total
 * label, then sets the fairing, wn and wing sprites from each bought part. ShowForBuyClouds walks
 * the unbought parts and routes each by type to one of three clouds. A click on a cloud opens
 * WindowSale with the part and this object, and WindowSale later calls back ShowBoughtParts,
 * HidePartCloud and ShowForBuyClouds. Awake hides all three clouds before Start draws the first
 * state.
 */
using UnityEngine;

public class MenuPlane : MonoBehaviour, IGadgetry
{
    GameObject background;
    GameObject hand;
    GameObject body;
    GameObject carcass;
    public GameObject fairing;
    public GameObject wn;
    public GameObject wing_b;
    public GameObject wing_f;

    public GameObject iconAtlas;

    public GameObject wnCloud;
    public GameObject fairCloud;
    public GameObject wingCloud;

    public VehicleShop flyer;

    public WindowSale windowSale;

    public UILabel lblName;
    public UILabel lblUpgrades;

    void Awake()
    {
        NGUITools.SetActive(wnCloud, false);
        NGUITools.SetActive(fairCloud, false);
        NGUITools.SetActive(wingCloud, false);
    }

	// Use this for initialization
	void Start()
    {
        ShowBoughtParts();
	}

    public void ShowBoughtParts()
    {
        VehicleShop.Part[] allBuyPart = flyer.GetBuyParts();

        flyer.SaveToJson();

        lblName.text = Localization.instance.Get(flyer.nameVehicle);
        // Fills the localized format with the bought count, then the total part count, e.g. 2 and
        // 3.
        lblUpgrades.text = string.Format(Localization.instance.Get("vshpUpgrades"), flyer.GetBuyPartsCount(), flyer.parts.Length);

        foreach (VehicleShop.Part part in allBuyPart)
        {
            if (part != null)
            {
                // Обтекатели
                if (part.type == VehicleShop.Part.partType.Flyer_fairing)
                {
                    // Only the sprite name changes here; the sprite's enabled state is left as it
                    // is.
                    fairing.GetComponent<UISprite>().spriteName = part.spriteName;
                    fairing.GetComponent<UISprite>().MakePixelPerfect();
                }
                // Рулевое оперение
                else if (part.type == VehicleShop.Part.partType.Flyer_wn)
                {
                    wn.GetComponent<UISprite>().spriteName = part.spriteName;
                    wn.GetComponent<UISprite>().MakePixelPerfect();
                }
                // Крылья
                else if (part.type == VehicleShop.Part.partType.Flyer_wing)
                {
                    // The level is appended after "2_" for the back sprite and after "1_" for the
                    // front, e.g. level 3 gives "2_3" and "1_3".
                    wing_b.GetComponent<UISprite>().spriteName = part.spriteName + "2_" + part.level;
                    wing_f.GetComponent<UISprite>().spriteName = part.spriteName + "1_" + part.level;
                    wing_b.GetComponent<UISprite>().MakePixelPerfect();
                    wing_f.GetComponent<UISprite>().MakePixelPerfect();
                }

            }
        }
    }
        
    /// <summary>
    /// Each call with Showed true keeps onClickCloud on the cloud only once, so repeated calls give
    /// one handler per click.
    /// </summary>
    private void ShowPart(VehicleShop.Part part, GameObject curCloud, bool Showed)
    {
        if (Showed)
        {
            NGUITools.SetActive(curCloud, true);
            // The cloud prefab must have children named "icon", "price" and "cloud".
            GameObject icon = curCloud.transform.FindChild("icon").gameObject;
            UISprite iconSprite = icon.GetComponent<UISprite>();
            iconSprite.atlas = iconAtlas.GetComponent<UIAtlas>();
            iconSprite.spriteName = part.iconName;
            iconSprite.MakePixelPerfect();        

            UILabel price = curCloud.transform.FindChild("price").gameObject.GetComponent<UILabel>();
            price.text = part.cost.ToString();

            GameObject cloud = curCloud.transform.FindChild("cloud").gameObject;
            UIEventListener.Get(cloud).onClick -= onClickCloud;
            UIEventListener.Get(cloud).onClick += onClickCloud;
            VehiclePartClaster claster = cloud.GetComponent<VehiclePartClaster>();
            // The clicked object carries its part so onClickCloud can tell which part to sell.
            claster.part = part;
        }
        else
        {
            NGUITools.SetActive(curCloud, false);
        }
    }

    private void ShowPartCloud(VehicleShop.Part part, bool isShow)
    {
        // Part types other than wn, fairing and wing get no cloud.
        switch (part.type)
        {
            case VehicleShop.Part.partType.Flyer_wn:
                ShowPart(part, wnCloud, isShow);
              break;
            case VehicleShop.Part.partType.Flyer_fairing:
                ShowPart(part, fairCloud, isShow);
                break;
            case VehicleShop.Part.partType.Flyer_wing:
                ShowPart(part, wingCloud, isShow);
                break;
        }
    }

    public void HidePartCloud(VehicleShop.Part.partType curPartType)
    {
        switch (curPartType)
        {
            case VehicleShop.Part.partType.Flyer_wn:
                NGUITools.SetActive(wnCloud, false);
                break;
            case VehicleShop.Part.partType.Flyer_wing:
                NGUITools.SetActive(wingCloud, false);
                break;
            case VehicleShop.Part.partType.Flyer_fairing:
                NGUITools.SetActive(fairCloud, false);
                break;
        }
    }
    
    public void ShowForBuyClouds(bool show)
    {
        // Null entries are skipped; only the first Count entries of Items are read.
        Stone.Array<VehicleShop.Part> unbuyParts = flyer.GetUnbuyParts();

        for (int i = 0; i < unbuyParts.Count; i++)
        {
            VehicleShop.Part part = unbuyParts.Items[i]; 
            if (part != null)
                ShowPartCloud(part, show);
        }
    }

    private void onClickCloud(GameObject cloud)
    {
        VehiclePartClaster pc = cloud.GetComponent<VehiclePartClaster>();
        // Passes this object as IGadgetry so the sale window can redraw this vehicle after a
        // purchase.
        windowSale.ShowWindowSale(pc.part, this, iconAtlas.GetComponent<UIAtlas>());
    }    

    public void Test()
    {
       
    }

	private void HideForBuyClouds()
	{
		ShowForBuyClouds(false);
	}

	private void ShowUpClouds()
	{
		ShowForBuyClouds(true);
	}
}
