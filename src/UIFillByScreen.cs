/*
 * Stretches this object's x and y scale by the current screen size divided by defaultScreenSize,
 * checking each frame and resizing only when the resolution changes.
 */
using UnityEngine;

public class UIFillByScreen : MonoBehaviour {

	public Vector2 defaultScreenSize = new Vector2(1024f, 768f);	
	
	private Vector2 _currentScreenResolution = new Vector2(0f, 0f);
	private Vector2 _defaultLayerScale = new Vector2(0f, 0f);
	
	public void ResizeLayer()
	{
		if(Screen.width != this.defaultScreenSize.x || Screen.height != this.defaultScreenSize.y)
		{
			float xScale = Screen.width/this.defaultScreenSize.x;
			float yScale = Screen.height/this.defaultScreenSize.y;
			
			// The first resize records the starting scale as the base, so later resizes multiply
			// from it instead of compounding; at 2048x1536 a base of 1 becomes 2.
			if(_defaultLayerScale.x == 0f || _defaultLayerScale.y == 0f)
			{
				_defaultLayerScale.x = transform.localScale.x;
				_defaultLayerScale.y = transform.localScale.y;
			}
			
			transform.localScale = new Vector3(_defaultLayerScale.x*xScale, _defaultLayerScale.y*yScale, transform.localScale.z);
		}
	}
	
	void Update () 
	{
		if(_currentScreenResolution.x != Screen.width || _currentScreenResolution.y != Screen.height)
		{
			_currentScreenResolution.x = Screen.width;
			_currentScreenResolution.y = Screen.height;
						
			ResizeLayer();
		}
	}
}
