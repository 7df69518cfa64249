/*
 * Turns a press and release on the gadgetry view into previous or next navigation, using the x
 * positions recorded at press and at release.
 */
using UnityEngine;

public class TouchMoveHelper : MonoBehaviour
{
	private const float xDelta = 100f;	
	public GadgetryManager gadgetry;
	private float xUp;
	private float xDown;
	private void Start()
	{		
	}
	private void OnPress(bool isDown)
	{
		if(!isDown)
		{
			xUp = UICamera.currentTouch.pos.x;
			float arrowSize = Screen.width/6f;		
			float aspect = UIResizeByScreen.GetWindowAspect(true).x;			
			float dxOut = Mathf.Abs(xUp - xDown);
			
			// A horizontal move over 100 times the cover aspect counts as a swipe, rightward going
			// back and leftward forward; at 2048x1536 the aspect is 2, so the threshold is 200
			// pixels, and shorter moves fall through to taps in the left or right sixth of the
			// screen.
			if(xUp > xDown && dxOut > xDelta*aspect)
			{						
				this.gadgetry.goPrev();
				this.HideGadgetryHelp();
			}
			else
			if(xUp < xDown && dxOut > xDelta*aspect)
			{				
				this.gadgetry.goNext();
				this.HideGadgetryHelp();
			}			
			else
			if(xUp < arrowSize)
			{			
				this.gadgetry.goPrev();
				this.HideGadgetryHelp();
			}
			else
			if(xUp > arrowSize*5)
			{			
				this.gadgetry.goNext();
				this.HideGadgetryHelp();
			}
		}
		else
		{
			this.xDown = UICamera.currentTouch.pos.x;
		}
	}

	private void HideGadgetryHelp()
	{
		if(!GadgetryManager.isDidShow)
		{
			if(this.gadgetry.dogAnimation.Playing || this.gadgetry.dogAnimation.spriteId == 0)
			{
				GadgetryManager.isDragging = true;
				this.gadgetry.dogAnimation.Play(UIDogAnimationSprite.DogState.ThinkPoition);
			}
		}
	}
}
