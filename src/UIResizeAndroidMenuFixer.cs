/*
 * On start, on screens under 640 pixels tall, switches every listed resizer to fit mode and
 * resizes it at once.
 */
using UnityEngine;

public class UIResizeAndroidMenuFixer : MonoBehaviour {

    public UIResizeByScreen[] resizeByScreen;

	void Start() 
	{
		if(Screen.height < 640)
		{
			foreach(UIResizeByScreen item in resizeByScreen)
			{
				item.isOnlyRetinaResize = false;
				item.isBackground = false;
				item.ResizeLayer();
			}
		}
	}	
}
