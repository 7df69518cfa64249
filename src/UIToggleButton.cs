using UnityEngine;
 
/// <summary>
/// Toggles the target buttons sprite when the collider is clicked.
/// Attach this to the game object with a collider.
/// </summary>
 
[AddComponentMenu("NGUI/UI/Toggle Button")]
[ExecuteInEditMode]
public class UIToggleButton : MonoBehaviour
{	
	public UISprite target;	
	public string onSprite;	
	public string offSprite;
    public bool isOn;

	/// <summary>
	/// With no target set, the first child UISprite is used; without one, clicks do nothing.
	/// </summary>
	void Start () 
    {		
		if (target == null) target = GetComponentInChildren<UISprite>();
	}
	
	void OnClick ()
	{		
		if (target != null)
		{
            // The state only changes when there is a sprite to show it.
            isOn = !isOn;
            target.spriteName = isOn ? onSprite : offSprite;
		}
	}
}
