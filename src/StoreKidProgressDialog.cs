/*
 * Shows a store progress dialog over a shared tint sprite and registers itself as
 * RealMoneyShopManager.currentStoreKidProgressDialog while open. Show spreads the tint over the
 * screen at z -60 with the dialog at z -61. ShowEndDialog sets the final message and reveals the
 * OK button, whose handler calls Close. Close sets GameManager.canQuit, clears the registration,
 * hides the tint and destroys the object.
 */
using UnityEngine;

public class StoreKidProgressDialog : MonoBehaviour
{
	public UISlicedSprite tintbg;

	public GameObject btnOk;

    public UILabel lblMessage;

	private bool isShowDialog;

	public float widePad = 30f;
	public void SetMessage(string message)
	{
		if (this.lblMessage != null)
		{
			this.lblMessage.text = message;
		}
	}
	public void EnableDialog(bool yes)
	{
		if (this.gameObject.active != yes)
		{
			NGUITools.SetActive(this.gameObject, yes);
		}
	}
	public void Show()
    {
		RealMoneyShopManager.currentStoreKidProgressDialog = this;
		this.EnableDialog(true);
		if (!this.isShowDialog)
		{
			this.isShowDialog = true;
		}
		if (!this.tintbg.enabled)
		{
			this.tintbg.enabled = true;
		}
		tintbg.transform.localPosition = new Vector3(0f, 0f, -60f);
		tintbg.transform.localScale = new Vector3(Screen.width + this.widePad, Screen.height + this.widePad, 1f);

		this.gameObject.transform.localPosition = new Vector3(0f, 0f, -61f);
	}
 	public void ShowEndDialog(string message)
	{
		this.lblMessage.text = message;
		if (this.gameObject.active)
		{
			NGUITools.SetActive(this.btnOk, true);
		}
	}
	public void Close()
	{
		GameManager.canQuit = true;
		RealMoneyShopManager.currentStoreKidProgressDialog = null;
		this.EnableDialog(false);
		if (this.isShowDialog)
		{
			this.isShowDialog = false;
		}
		this.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
		// The tint's earlier position is not kept here: an enabled tint is reset to the origin and
		// disabled.
		if (this.tintbg.enabled)
		{
			tintbg.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.tintbg.enabled = false;
		}
		GameObject.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}
	private void OnOkBtn()
	{
		this.Close();
	}
}
