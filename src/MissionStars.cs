/*
 * Sets which of three star objects are visible for a mission's star count, and tweens or resets
 * their rotation.
 */
using UnityEngine;

public class MissionStars : MonoBehaviour 
{
	
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	
	
	public void ShowStars(int stars)
	{
		// All three are switched on first, so a count of zero, below zero or above three leaves
		// every star visible.
		ActivateStars();
		
		if(stars > 0)
		{
		
			switch(stars)
			{
				// With one star only star2 stays on; with two, star1 and star3 stay on.
				case 1:
					star1.active = false;
					star3.active = false;
				break;
		
				case 2:
					star2.active = false;
				break;
			
				case 3:
			
				break;
			
		
			
			}
			
		}
	
	}
	
	void ActivateStars()
	{
		if(!star1.active) star1.active = true;
		if(!star2.active) star2.active = true;
		if(!star3.active) star3.active = true;
		
		
	}
	
	public void HideEarnedStars()
	{
		if(star1.active)
			TweenRotation.Begin(star1, 1f, new Quaternion(0f, 0f,0f, 233f));
		
		if(star2.active)
			TweenRotation.Begin(star2, 0.3f, new Quaternion(0f, 0f,233f, 233f));
		
		if(star3.active)
			TweenRotation.Begin(star3, 1f, new Quaternion(0f, 0f,0f, 233f));
			
		
		
	}



    public void ResetPosEarned()
    {
		star1.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
	
		star2.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
		
		star3.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);    	
    }
	
}
