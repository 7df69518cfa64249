/*
 * Pops up a short purchase notice over a full-screen tint, filling in the title, the message and
 * an optional icon. It closes itself after one second by destroying its own game object, so each
 * instance is shown once. The boost overload builds the text from localized strings and hands off
 * to the string overload.
 */
using UnityEngine;
using System.Collections;

public class NoticeBoostsShop : MonoBehaviour 
{

    public UILabel textMessage;
    public UISlicedSprite tintbg;
    public UISprite iconMessage;
    public UILabel lblTitle;

    public float widePad;

    private bool isShowWindow = false;

	#region EnableNotice
    public void EnableNotice(bool yes)
    {
        if (this.gameObject.active != yes)
        {
            NGUITools.SetActive(gameObject, yes);
        }
	
    }
	#endregion
	
	#region EnableWindow
    public void ShowWindow(string text, string title, string spriteName)
    {
		Game.TriggerPlayerOpenMenu("shopConsumableItemNotification");
        EnableNotice(true);



        if (!isShowWindow)
        {
            isShowWindow = true;
        }

        if (!tintbg.enabled) tintbg.enabled = true;

        tintbg.transform.localPosition = new Vector3(0, 0, -35);
        // The tint is stretched to the screen size plus widePad on each axis; for example 1024x768
        // with widePad 20 gives 1044x788.
        tintbg.transform.localScale = new Vector3(Screen.width + widePad, Screen.height + widePad, 1);

        textMessage.text = text;
        lblTitle.text = title;
        // Without a sprite name the icon object is switched on and keeps whatever sprite it
        // already holds.
        if (spriteName != null && spriteName != string.Empty)
        {
            iconMessage.spriteName = spriteName;
            iconMessage.MakePixelPerfect();
        }
        else
        {
            iconMessage.gameObject.SetActiveRecursively(true);
        }
        gameObject.transform.localPosition = new Vector3(0, 0, -36);
        StartCoroutine(WaitAndClose());
    }
	#endregion
	
	#region ShowWindow
    public void ShowWindow(BoostShopData.ShopItem boost)
    {
		Game.TriggerPlayerOpenMenu("shopConsumableItemNotification");

        // The "msgBoostNotice" format receives the localized boost type name and the cost.
        ShowWindow(string.Format(Localization.instance.Get("msgBoostNotice"), Localization.instance.Get("bst" + boost.boostItem.type), boost.cost), Localization.instance.Get("ttlBuyNotice"), boost.boostItem.sprite);

	}
	#endregion
	
	#region WaitAndClose
    System.Collections.IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(1f);
        CloseWindow();
    }
	#endregion
	
	#region CloseWindow
    public void  CloseWindow()
    {
        EnableNotice(false);

        if (isShowWindow)
        {
            isShowWindow = false;
        }

        gameObject.transform.localScale = new Vector3(0, 0, 1);
        if (tintbg.enabled)
        {
            tintbg.transform.localPosition = new Vector3(0, 0, 0);
            tintbg.enabled = false;
        }
        // The notice is destroyed rather than hidden, so it cannot be shown again; unused assets
        // are then unloaded.
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
	#endregion
}
