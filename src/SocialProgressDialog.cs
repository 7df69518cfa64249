/*
 * Shows a modal progress or result dialog over a shared tint sprite that UIManager assigns, and
 * registers itself as SocialNetworkManager.currentSocialProgressDialog while open. Show activates
 * the dialog, spreads the tint over the screen at z -50 and places the dialog just in front at z
 * -51. The Show variants then fill the labels and choose which buttons appear. Close undoes this,
 * restoring or hiding the tint, then destroys the dialog's object, so each instance is used once.
 */
using UnityEngine;
public class SocialProgressDialog : MonoBehaviour
{
	public UISlicedSprite tintbg;
	public GameObject btnOk;

	public GameObject btnCancel;

	public GameObject btnCustom;

	public UILabel lblMessage;

	public UILabel lblCustomBtnMessage;

	public UILabel lblTitle;

	private bool isShowDialog;
	private Vector3 _prevTintBgPosition;
	public float widePad = 30f;
	public void SetMessage(string message)
	{
		if (lblMessage != null)
		{
			lblMessage.text = message;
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
		SocialNetworkManager.currentSocialProgressDialog = this;
		this.EnableDialog(true);
		// wasShown lets a repeat Show keep the tint position saved by the first call, instead of
		// overwriting it with the already-moved one.
		bool wasShown = this.isShowDialog;
		if (!this.isShowDialog)
		{
			this.isShowDialog = true;
			_prevTintBgPosition = Vector3.zero;
		}
		// An already enabled tint belongs to an earlier screen, so its position is saved for Close
		// to put back; a tint enabled here is hidden again on Close.
		if (!tintbg.enabled)
		{
			tintbg.enabled = true;
		}
		else if (!wasShown)
		{
			_prevTintBgPosition = tintbg.transform.localPosition;
		}
		tintbg.transform.localPosition = new Vector3(0f, 0f, -50f);
		tintbg.transform.localScale = new Vector3(Screen.width + widePad, Screen.height + widePad, 1f);

		this.gameObject.transform.localPosition = new Vector3(0f, 0f, -51f);
	}
	public void ShowWithDefaultMessage()
	{
		this.Show();
		this.lblMessage.text = Localization.instance.Get("msgConnecting");
		NGUITools.SetActive(this.btnCustom, false);
		NGUITools.SetActive(this.btnOk, false);
	}
	public void ShowEndDialog(string message)
	{
		this.lblMessage.text = message;
		// Buttons switch only while the dialog is active; the message is set either way.
		if (this.gameObject.active)
		{
			NGUITools.SetActive(this.btnOk, true);
			NGUITools.SetActive(this.btnCancel, false);
			NGUITools.SetActive(this.btnCustom, false);
		}
	}
	public void ShowWithCustomMessage(string message, string btnMessage, string ttlMessage)
	{
		this.Show();
		this.lblMessage.text = message;
		this.lblCustomBtnMessage.text = btnMessage;
		this.lblTitle.text = ttlMessage;
		if (this.gameObject.active)
		{
			NGUITools.SetActive(this.btnOk, false);
			NGUITools.SetActive(this.btnCancel, false);
			NGUITools.SetActive(this.btnCustom, true);
		}
	}
	public void Close()
	{
		SocialNetworkManager.currentSocialProgressDialog = null;
		this.EnableDialog(false);
		if (this.isShowDialog)
		{
			this.isShowDialog = false;
		}
		this.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
		// A saved position of exactly zero counts as nothing saved, so the tint is then reset and
		// disabled instead of restored.
		if (_prevTintBgPosition != Vector3.zero)
		{
			tintbg.transform.localPosition = _prevTintBgPosition;
			_prevTintBgPosition = Vector3.zero;
		}
		else
		if (tintbg.enabled)
		{
			tintbg.transform.localPosition = new Vector3(0f, 0f, 0f);
			tintbg.enabled = false;
		}
		GameObject.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}
	private void OnOkBtn()
	{
		this.Close();
	}
	private void OnCancelBtn()
	{
		this.Close();
	}
}
