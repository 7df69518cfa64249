/*
 * Scales this object uniformly from its first-seen scale, so that a layout made for a reference
 * screen size either covers or fits the current screen. ResizeLayer gets the factor from
 * GetWindowAspect and adds addAspect per axis. Update calls ResizeLayer whenever the resolution
 * differs from the last one handled.
 */
using UnityEngine;

public class UIResizeByScreen : MonoBehaviour 
{
	public bool isOnlyRetinaResize = false;
	public Vector2 addAspect = new Vector2(0f, 0f);
	public bool isChangeDefaultScreenSize;
	
	public bool isBackground = true;
	public Vector2 currentDefaultScreenSize = new Vector2(960f, 640f);
	
	public static Vector2 defaultScreenSize = new Vector2(1024f, 768f);	
	
	private Vector2 _currentScreenResolution = new Vector2(0f, 0f);
	private Vector2 _defaultLayerScale = new Vector2(0f, 0f);
	
	public void ResizeLayer()
	{
		_currentScreenResolution.x = Screen.width;
		_currentScreenResolution.y = Screen.height;
		
		// Unless isChangeDefaultScreenSize is set, the reference size is overwritten with the
		// shared static default on each call.
		if(!this.isChangeDefaultScreenSize)
		{
			this.currentDefaultScreenSize = defaultScreenSize;
		}				
		
		if(Screen.width != this.currentDefaultScreenSize.x || Screen.height != this.currentDefaultScreenSize.y)
		{
			Vector2 xyScale = UIResizeByScreen.GetWindowAspect(this.isBackground, this.currentDefaultScreenSize);
			float xScale = xyScale.x;
			float yScale = xyScale.y;			
			
			if(_defaultLayerScale.x == 0f || _defaultLayerScale.y == 0f)
			{				
				_defaultLayerScale.x = transform.localScale.x;
				_defaultLayerScale.y = transform.localScale.y;
			}
			
			transform.localScale = new Vector3(_defaultLayerScale.x*(xScale + this.addAspect.x), _defaultLayerScale.y*(yScale + this.addAspect.y), transform.localScale.z);
		}
	}
	
	void Update () 
	{
        // With isOnlyRetinaResize set, no resize happens unless the screen is wider than 1280 and
        // taller than 800.
        if (this.isOnlyRetinaResize == true)
		{
			if(Screen.width <= 1280 || Screen.height <= 800)
			{	
				return;
			}
		}
		if(_currentScreenResolution.x != Screen.width || _currentScreenResolution.y != Screen.height)
		{						
			this.ResizeLayer();
		}
	}
	
	public Vector2 GetWindowAspect()
	{
		if(!this.isChangeDefaultScreenSize)
		{
			this.currentDefaultScreenSize = defaultScreenSize;
		}		
		return GetWindowAspect(this.isBackground, this.currentDefaultScreenSize);
	}
	public static Vector2 GetWindowAspect(bool isBackground)
	{		
		return GetWindowAspect(isBackground, defaultScreenSize);
	}
	public static Vector2 GetWindowAspect(bool isBackground, Vector2 mDefaultScreenSize)
	{
		float xScale = Screen.width/mDefaultScreenSize.x;
		float yScale = Screen.height/mDefaultScreenSize.y;		
		
		// Background mode uses the larger ratio so the layer covers the screen, otherwise the
		// smaller ratio so it fits; at 1920x1080 against 1024x768 the ratios are 1.875 and
		// 1.40625, giving 1.875 on both axes to cover or 1.40625 to fit.
		if(isBackground)
		{			
			if(xScale > yScale)
			{
				yScale = xScale;
			}
			else
			{
				xScale = yScale;
			}
		}
		else
		{
			if(xScale < yScale)
			{  
				yScale = xScale;
			}
			else
			{
				xScale = yScale;
			}
		}
		return new Vector2(xScale, yScale);
	}
}
