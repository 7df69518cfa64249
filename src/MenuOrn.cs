/*
 * Draws one vehicle's bought upgrades on layered sprites and puts price clouds over the parts not
 * yet bought. ShowBoughtParts saves the shop to JSON, fills the name and the bought-of-total
 * label, then sets the carcass, wing or solar sprites by wing level and the fairing sprite.
 * ShowForBuyClouds walks the unbought parts and routes each by type to the wing or fairing cloud.
 * A click on a cloud opens WindowSale with the part and this object. After a purchase, WindowSale
 * calls back ShowBoughtParts, HidePartCloud and ShowForBuyClouds. Awake hides both clouds before
 * Start draws the first state.
 */
using UnityEngine;

public class MenuOrn : MonoBehaviour, IGadgetry
{	
	GameObject background;
	GameObject hand;
	GameObject body;
	public GameObject carcass;
	public GameObject fairing;
	public GameObject solarb_b;
    public GameObject solarb_f;	
    public GameObject wing_b;
    public GameObject wing_f;

    public VehicleShop orny;

    public WindowSale windowSale;
	public GameObject iconAtlas;

    public GameObject wingCloud;
    public GameObject fairCloud;
    public UILabel lblName;
    public UILabel lblUpgrades;

    void Awake()
    {
        NGUITools.SetActive(wingCloud, false);
        NGUITools.SetActive(fairCloud, false);
    }

	// Use this for initialization
	void Start()
    {
        ShowBoughtParts();
	}

    public void ShowBoughtParts()
    {
        VehicleShop.Part[] allBuyPart = orny.GetBuyParts();

        orny.SaveToJson();

        lblName.text = Localization.instance.Get(orny.nameVehicle);
        // Fills the localized format with the bought count, then the total part count, e.g. 3 and
        // 5.
        lblUpgrades.text = string.Format(Localization.instance.Get("vshpUpgrades"), orny.GetBuyPartsCount(), orny.parts.Length);

		foreach (VehicleShop.Part part in allBuyPart)
		{
			if (part != null) 
			{
				// Крылья
				if (part.type == VehicleShop.Part.partType.Orn_wing)
				{
					// Any wing above level 1 switches the frame to the second carcass art; nothing
					// in this class switches it back.
					if (part.level > 1)
					{
						carcass.GetComponent<UISprite>().spriteName = "orn_carcass2";
						carcass.GetComponent<UISprite>().MakePixelPerfect();
					}

					// Levels 1 to 3 pick wing sprites by level; levels 4 to 6 hide the wings and
					// show solar sprites; any other level leaves the wing sprites unchanged.
					switch (part.level.ToString())
					{
						case "1":
							ShowWingParts(part);
							break;
						
						case "2":
							ShowWingParts(part);
							break;

						case "3":
							ShowWingParts(part);
							break;

						case "4":
							wing_b.GetComponent<UISprite>().enabled = false;
							wing_f.GetComponent<UISprite>().enabled = false;
							
							// Level 4 uses suffixes "2_1" for the back sprite and "1_1" for the
							// front, appended to part.spriteName.
							solarb_b.GetComponent<UISprite>().spriteName = part.spriteName + "2_1";
							solarb_f.GetComponent<UISprite>().spriteName = part.spriteName + "1_1";

							solarb_b.GetComponent<UISprite>().enabled = true;
							solarb_f.GetComponent<UISprite>().enabled = true;

							solarb_b.GetComponent<UISprite>().MakePixelPerfect();
							solarb_f.GetComponent<UISprite>().MakePixelPerfect();
							break;
						
						case "5":
							wing_b.GetComponent<UISprite>().enabled = false;
							wing_f.GetComponent<UISprite>().enabled = false;
							
							solarb_b.GetComponent<UISprite>().spriteName = part.spriteName + "2_2";
							solarb_f.GetComponent<UISprite>().spriteName = part.spriteName + "1_2";

							solarb_b.GetComponent<UISprite>().enabled = true;
							solarb_f.GetComponent<UISprite>().enabled = true;
							
							solarb_b.GetComponent<UISprite>().MakePixelPerfect();
							solarb_f.GetComponent<UISprite>().MakePixelPerfect();
							break;

						case "6":
							wing_b.GetComponent<UISprite>().enabled = false;
							wing_f.GetComponent<UISprite>().enabled = false;
							
							// Level 6 keeps the level 5 back sprite and changes only the front
							// sprite to "1_3".
							solarb_b.GetComponent<UISprite>().spriteName = part.spriteName + "2_2";
							solarb_f.GetComponent<UISprite>().spriteName = part.spriteName + "1_3";
							
							solarb_b.GetComponent<UISprite>().enabled = true;
							solarb_f.GetComponent<UISprite>().enabled = true;
							
							solarb_b.GetComponent<UISprite>().MakePixelPerfect();
							solarb_f.GetComponent<UISprite>().MakePixelPerfect();
							break;
					}
				}

				// Обтекатели
				else if (part.type == VehicleShop.Part.partType.Orn_fairing) 
				{
					// The fairing sprite is swapped and enabled, since it is otherwise hidden.
					fairing.GetComponent<UISprite>().spriteName = part.spriteName;
					fairing.GetComponent<UISprite>().enabled = true;
					fairing.GetComponent<UISprite>().MakePixelPerfect();
				}
			}
		}
    }

	private void ShowWingParts(VehicleShop.Part part)
	{
		UISprite wingSpriteB = wing_b.GetComponent<UISprite>();
		UISprite wingSpriteF = wing_f.GetComponent<UISprite>();
		// Back sprite takes "2_" plus the level and front takes "1_" plus the level, e.g. level 2
		// gives "2_2" and "1_2".
		wingSpriteB.spriteName = part.spriteName + "2_" + part.level.ToString();
		wingSpriteF.spriteName = part.spriteName + "1_" + part.level.ToString();
		wingSpriteB.MakePixelPerfect();
		wingSpriteF.MakePixelPerfect();
	}
    
	/// <summary>
	/// Each call with showed true keeps onClickCloud on the cloud only once, so repeated calls give
	/// one handler per click.
	/// </summary>
	private void ShowPart(VehicleShop.Part part, GameObject curCloud, bool showed)
    {
        if (showed)
        {
            NGUITools.SetActive(curCloud, true);
            // The cloud prefab must have children named "icon", "price" and "cloud"; FindChild
            // looks them up by name.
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
        // Part types other than wing and fairing get no cloud here.
        switch (part.type)
        {
            case VehicleShop.Part.partType.Orn_wing:
                ShowPart(part, wingCloud, isShow);
                break;
            case VehicleShop.Part.partType.Orn_fairing:
                ShowPart(part, fairCloud, isShow);
                break;

        }
    }

    public void HidePartCloud(VehicleShop.Part.partType curPartType)
    {
        switch (curPartType)
        {
            case VehicleShop.Part.partType.Orn_wing:
                NGUITools.SetActive(wingCloud, false);
                break;
            case VehicleShop.Part.partType.Orn_fairing:
                NGUITools.SetActive(fairCloud, false);
                break;
        }
    }
    
    public void ShowForBuyClouds(bool show)
    {
        // Null entries are skipped; only the first Count entries of Items are read.
        Stone.Array<VehicleShop.Part> unbuyParts = orny.GetUnbuyParts();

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
