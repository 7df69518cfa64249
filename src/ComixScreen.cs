/*
 * Animates one comic page whose panels spring into place in stages, and reports completion when
 * the page is clicked. Once playComix is set, Update stretches bg over the screen and gives it a
 * collider and a button message aimed at OnEndComix. It then starts PlayComix, whose coroutine
 * PauseBetwen brings in the corner panels, the top panel and the right panel after fixed waits.
 * Each panel's target offset is derived from its own localScale plus pos1. isLastComix chooses
 * whether the top panel grows in place or its parent slides down after the right panel.
 */
using UnityEngine;
using System.Collections;
using Stone;
using System;


public class ComixScreen : MonoBehaviour
{
	//left up
	public GameObject leftTopPic;
	//right up
	public GameObject rightTopPic;
	//left down
	public GameObject leftBottomPic;
	//right dowm
	public GameObject rightBottomPic;
	//top
	public GameObject topPic;
	//right
	public GameObject rightPic;
	//left
	public GameObject leftPic;
	//bottom
	public GameObject bottomPic;
	
	/// <summary>
	/// When true, the right panel springs exactly to its own width, without the pos1 overshoot.
	/// </summary>
	public bool isfullRightPic;
	
	public bool isLastComix;
	
	public GameObject rightDopPic;
	
	public bool playComix;
	
	public UISlicedSprite bg;
	
	/// <summary>
	/// Extra distance added beyond each panel's own size when it springs in.
	/// </summary>
	public float pos1;
	/// <summary>
	/// Called with this page's GameObject when the background is clicked.
	/// </summary>
	public Action<GameObject> onFinished;
	
	void Start () 
	{
	}
	
	public void OpenFaceBook()
	{
		Application.OpenURL("http://www.facebook.com/zalteren");
	}
	
	void Update()
	{
		// The flag is cleared below, so this setup runs once for each time playComix is set.
		if(playComix)
		{
			if(!bg.enabled)
			{
				bg.enabled = true;
			}
			
			bg.transform.localPosition = new Vector3(0f, 0f, -10f);
			// These values are the background's size in UI units, so the sliced sprite covers the
			// whole page.
			bg.transform.localScale = new Vector3(1280f, 1024f, 1f);
			// The collider lets the sprite receive the click. GetOrAdd reuses existing components
			// if the page is played again.
			Util.GetOrAddComponent<BoxCollider>(bg.gameObject);
			UIButtonMessage buttonBg   = Util.GetOrAddComponent<UIButtonMessage>(bg.gameObject);
			buttonBg.target = gameObject;
			buttonBg.functionName = "OnEndComix";
			playComix = false;

            
			PlayComix();
		}
	}
	
	void PlayComix()
	{
		StartCoroutine("PauseBetwen");
		
		if(leftTopPic != null)
		{
			// For example, a panel with scale (400, 300) and pos1 of 20 springs to (420, -320,
			// -11). ToEndComix1 would then tween it to (400, -300).
			SpringPosition.Begin(leftTopPic, new Vector3(leftTopPic.transform.localScale.x + pos1, -leftTopPic.transform.localScale.y - pos1, -11), 14);
		}
		
		if(leftPic != null)
		{
		
			SpringPosition.Begin(leftPic, new Vector3(leftPic.transform.localScale.x + pos1, 0, -11),14);
		}
	}
	
	void ToEndComix1()
	{
		if(leftTopPic != null)
		{
			TweenPosition.Begin(leftTopPic, 3, new Vector3(leftTopPic.transform.localScale.x, -leftTopPic.transform.localScale.y, -11));
		}
	}
	
	
	void WaitAndNext()
	{
		if(rightTopPic != null)
		{
			// Each panel uses its own z value (-11, -13, -12.5, -12.7), so overlapping panels do
			// not share a depth.
			SpringPosition.Begin(rightTopPic, new Vector3(-rightTopPic.transform.localScale.x - pos1, -rightTopPic.transform.localScale.y - pos1, -13), 14);
		}
		
	}
	
	void ToEndComix2()
	{
		if(rightTopPic != null)
		{
			TweenPosition.Begin(rightTopPic, 3, new Vector3(-rightTopPic.transform.localScale.x, -rightTopPic.transform.localScale.y, -13));
		}
	}
	
	void WaitAndNext2()
	{
		if(leftBottomPic != null)
		{
			SpringPosition.Begin(leftBottomPic, new Vector3(leftBottomPic.transform.localScale.x + pos1, leftBottomPic.transform.localScale.y + pos1, -12.5f), 14);
		}
		
	}

	void ToEndComix3()
	{
		if(leftBottomPic != null)
		{
			TweenPosition.Begin(leftBottomPic, 3, new Vector3(leftBottomPic.transform.localScale.x, leftBottomPic.transform.localScale.y, -12.5f));
		}
	}
	
	void WaitAndNext3()
	{
		if(rightBottomPic != null)
		{
			SpringPosition.Begin(rightBottomPic, new Vector3(-rightBottomPic.transform.localScale.x - pos1, rightBottomPic.transform.localScale.y + pos1, -12.7f), 14);
		}
		
	}
	
	void ToEndComix4()
	{
		if(rightBottomPic != null)
		{
			TweenPosition.Begin(rightBottomPic, 2, new Vector3(-rightBottomPic.transform.localScale.x, rightBottomPic.transform.localScale.y, -12.7f));
		}
	}
	
	void TopPicShow()
	{
		// The four corner panels are hidden before the top panel grows over the page.
		if(topPic != null && !isLastComix)
		{
			if(leftBottomPic != null)
			{
				leftBottomPic.active = false;
			}
			if(leftTopPic != null)
			{
				leftTopPic.active = false;
			}
			if(rightBottomPic != null)
			{
				rightBottomPic.active = false;
			}
			if(rightTopPic != null)
			{
				rightTopPic.active = false;
			}
			
			// The scale is saved before it is zeroed, so the tween grows the panel back to its
			// designed size.
			Vector3 baseScale = topPic.transform.localScale;
			
			topPic.transform.localPosition = new Vector3(0, -topPic.transform.localScale.y, -14);
			
			topPic.transform.localScale = new Vector3(0f, 0f, 1f);
			
			// topPic must carry a TweenScale, because it is used without a null check.
			TweenScale scale = topPic.GetComponent<TweenScale>();
			
			scale.from = new Vector3(0f, 0f, 1f);
			scale.to = baseScale;
			scale.delay = 0.6f;
			
			scale.Play(true);
		}
		
	}
	
	void TopLastPicShow()
	{
		if(topPic != null && isLastComix)
		{
			if(leftPic != null)
			{
				leftPic.active = false;
			}
			if(rightPic != null)
			{
				rightPic.active = false;
			}
			
			// The tween sits on topPic's parent, so the whole group slides and not only the
			// picture.
			TweenPosition position = topPic.transform.parent.GetComponent<TweenPosition>();
			
			position.delay = 0.6f;
			position.from = topPic.transform.localPosition;
			position.to = new Vector3(0f, -topPic.transform.localScale.y, -15);
			
			position.Play(true);
		}
	}
	
	void WaitAndNextRight()
	{
		if(rightPic != null)
		{
			if(isfullRightPic)
			{
				SpringPosition.Begin(rightPic, new Vector3(-rightPic.transform.localScale.x, 0, -11),14);
			}
			else
			{
				SpringPosition.Begin(rightPic, new Vector3(-rightPic.transform.localScale.x - pos1, 0, -11) ,14);
			}
		}
	}
	
	void RightPicShowEnd()
	{
		if(rightPic != null && !isLastComix)
		{
			TweenPosition.Begin(rightPic, 3, new Vector3(-rightPic.transform.localScale.x, 0, -11));
		}
		else if(rightPic != null && isLastComix)
		{
			TweenPosition position = rightPic.GetComponent<TweenPosition>();
			
			position.from = rightPic.transform.localPosition;
			position.to = new Vector3(-rightPic.transform.localScale.x, 0, -11);
			
			// When the right panel finishes sliding, TopLastPicShow runs, so on the last page the
			// top panel always follows the right one.
			position.eventReceiver = gameObject;
			position.callWhenFinished = "TopLastPicShow";
			
			position.Play(true);
		}
		
		if(rightDopPic != null)
		{
			// The extra picture is placed at zero scale; its animation is then expected to grow it
			// in.
			rightDopPic.transform.localPosition = new Vector3(-rightDopPic.transform.localScale.x, rightDopPic.transform.localScale.y/2, -13);
			rightDopPic.transform.localScale = new Vector3(0,0,1);
			ActiveAnimation.Play (rightDopPic.GetComponent<Animation>(), AnimationOrTween.Direction.Forward);
		}
		
	}
	
	void WaitAndNextLeft()
	{
		if(leftPic != null)
		{
			SpringPosition.Begin(leftPic, new Vector3(leftPic.transform.localScale.x + pos1, 0, -12),14);
		}
	}
	
	void LeftPicShowEnd()
	{
		if(rightPic != null)
		{
			TweenPosition.Begin(leftPic, 3, new Vector3(leftPic.transform.localScale.x, 0, -12));
		}
	}
	
	void OnEndComix()
	{
		if(onFinished != null)
		{
			onFinished(gameObject);
		}
	}

	/// <summary>
	/// The waits add up. With every panel present, the panels start at 1 s, 2.5 s, 4 s, 6 s and 7
	/// s. A missing panel also skips its own wait.
	/// </summary>
	IEnumerator PauseBetwen()
	{
		if(rightTopPic != null)
		{
			yield return new WaitForSeconds(1f);
			WaitAndNext();
		}
		if(leftBottomPic != null)
		{
			yield return new WaitForSeconds(1.5f);
			WaitAndNext2();
		}
		if(rightBottomPic != null)
		{
			yield return new WaitForSeconds(1.5f);
			WaitAndNext3();
		}
		if(topPic != null)
		{
			yield return new WaitForSeconds(2);
			TopPicShow();
		}
		
		if(rightPic != null)
		{
			yield return new WaitForSeconds(1);
			WaitAndNextRight();
		}
	}
}
