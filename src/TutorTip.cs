/*
 * Deactivates this object two seconds after HideTutorTip is called, restarting the wait through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class TutorTip : MonoBehaviour 
{
    private float _duration = 2f;	

	public void HideTutorTip(float duration = 2f)
	{
		StopCoroutine("Hide");
		StartCoroutine(Hide());	
	}

	public IEnumerator Hide()
	{
         yield return new WaitForSeconds(_duration);
		 NGUITools.SetActive(this.gameObject, false);
    }
}
