/*
 * Displays a rate-this-app dialog over a full-screen tint and forwards the choice of rate, remind
 * later or cancel to Game events. ShowRateDialog saves the tint's position and scale before
 * enlarging it. CloseRateDialog restores them when the tint is enabled and then destroys the
 * dialog object.
 */
using UnityEngine;

public class RateDialog : MonoBehaviour 
{
    public UISlicedSprite tintbg;
    public float widePad;
    private bool isShowDialog = false;
    
    private Vector3 _prevTintbgLocalPosition;
    private Vector3 _prevTintbgLocalScale;
    
    public RateDialog() 
	{
	}
    
    public void EnableDialog(bool yes)
    {
        if (this.gameObject.active != yes )
        {
            NGUITools.SetActive(this.gameObject, yes);
        }
    }
    
    public void ShowRateDialog()
    {
        EnableDialog(true);
        if (!isShowDialog)
        {
            isShowDialog = true;
        }
        
        if (!tintbg.enabled)
        {
            tintbg.enabled = true;
        }
        
        // Saved before resizing so that CloseRateDialog can put the shared tint back as it was.
        _prevTintbgLocalPosition = tintbg.transform.localPosition;
        _prevTintbgLocalScale    = tintbg.transform.localScale;
        
        tintbg.transform.localPosition = new Vector3(0, 0, -50);
        tintbg.transform.localScale    = new Vector3(Screen.width+widePad, Screen.height+widePad, 1);
        
        this.gameObject.transform.localPosition = new Vector3(0, 0, -51);
    }
    
    public void OnRateBtn()
    {
        // Rate closes first and fires its event afterwards, while the other two buttons fire their
        // events before closing.
        CloseRateDialog();
        Game.TiggerRateWindowOnClickRate();
        
    }
    
    
    public void OnLaterBtn()
    {
        Game.TriggerRateWindowOnClickRemindMeLater();
        CloseRateDialog();
    }
    
    public void OnCancelBtn()
    {
        Game.TiggerRateWindowOnClickCancel();
        CloseRateDialog();
    }
    
    
    public void CloseRateDialog()
    {
        
        EnableDialog(false);
        if (isShowDialog)
        {
            isShowDialog = false;
        }
        
        gameObject.transform.localScale    = new Vector3(0, 0, 1);
        
        if (tintbg.enabled)
        {
            tintbg.transform.localPosition = _prevTintbgLocalPosition;
            tintbg.transform.localScale    = _prevTintbgLocalScale;
        }
        // Once destroyed, this instance cannot be shown again; unused assets are unloaded right
        // after.
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
