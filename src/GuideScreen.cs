/*
 * A modal picture guide that slides in over a tint backdrop, pages through guide pictures with
 * matching index markers, and drives a dog sprite and a speech-cloud tip. ShowGuide makes
 * CloseGuide the escape handler, sets isOpenGuide, shows the current picture and springs the panel
 * to showPos. NextPic and PrevPic wrap the index around the picture array. CloseGuide undoes the
 * tint, marker colour and index and springs back to hidePos. The shared isOpenGuide flag decides
 * whether EndOfShow destroys the object or, after a 0.3 second pause, StartAnim plays dog clip 0,
 * whose completion opens the cloud.
 */
using UnityEngine;

public class GuideScreen : MonoBehaviour
{
    public Vector3 showPos;
    public Vector3 hidePos;

    public tk2dAnimatedSprite dogAnim;
    public UISlicedSprite tintBg;

    public Material [] guidePictures;
    public UITexture picture;
    public GameObject cloud;
    public UISlicedSprite[] indexBox;

    public UILabel lblCloud;
    private int curIndexPic = 0;
    private bool isOpenGuide = false;

    private Color startColorBox;

	// Use this for initialization
	void Start ()
    {
        
	}

    public void Activate()
    {
        // Captures the marker's unlit colour, which HideIndexBox and CloseGuide restore later;
        // until this runs, startColorBox is the default all-zero Color.
        startColorBox = indexBox[curIndexPic].color;
        NGUITools.SetActive(cloud, false);
    }

    public void ShowGuide()
    {
        GameManager.onPressEscapeBtn = CloseGuide;

        // Repeated calls while open only re-register the escape handler; the setup below runs once
        // per opening.
        if (!isOpenGuide)
        {
            Game.TriggerPlayerOpenMenu("guide");
			
			// Временный флаг открытия гайда для скрывания кнопки "GO!" с экрана геймовера.
            isOpenGuide = true;

            if (!tintBg.enabled)
            {
                tintBg.enabled = true;
            }
			
            tintBg.transform.localPosition = new Vector3(0,0,-50);
            // Twice the screen size on each axis, e.g. 1280x720 gives 2560x1440.
            tintBg.transform.localScale = new Vector3(Screen.width * 2, Screen.height * 2, 1);

            picture.material = guidePictures[curIndexPic];
			ShowIndexBox(curIndexPic);

			SpringPosition.Begin(gameObject, showPos, 44f);
        }
    }

	private void NextPic()
    {
		HideIndexBox(curIndexPic);

		// Pre-increment moves the field too; past the end both wrap to 0, e.g. with 4 pictures
		// index 3 becomes 4 and then 0.
		int curPos = ++curIndexPic;
		if (curPos > guidePictures.Length - 1)
		{
			curPos = 0;
			curIndexPic = curPos;
		}
		
		picture.material = guidePictures[curPos];
		ShowIndexBox(curPos);
    }

	private void PrevPic()
	{
        HideIndexBox(curIndexPic);

		// From 0 the index drops to -1 and wraps to the last picture, e.g. 3 with 4 pictures.
		var curPos = --curIndexPic;
		if (curPos < 0)
		{
			curPos = guidePictures.Length - 1;
			curIndexPic = curPos;
		}
		picture.material = guidePictures[curPos];
		ShowIndexBox(curPos);
	}

	private void CloseGuide()
    {
        GameManager.onPressEscapeBtn = null;
		if(isOpenGuide)
		{
			isOpenGuide = false;
		}

		if (tintBg.enabled)
		{
			tintBg.enabled = false;
		}

		tintBg.transform.localPosition = new Vector3(0,0,1);
		tintBg.transform.localScale = new Vector3(0,0,1);

        if (cloud.active)
        {
            NGUITools.SetActive(cloud, false);
        }

		SpringPosition.Begin(gameObject, hidePos, 44f);

        // Unlights the marker at the current index before the index resets, so the next ShowGuide
        // starts with only marker 0 lit.
        indexBox[curIndexPic].color = startColorBox;
		curIndexPic = 0;

        ShowPlayButton();
    }

	private void EndOfShow()
	{
		// Once the guide is closed the panel is destroyed and unused assets are released; while
		// still open the dog restarts after a short pause.
		if (!isOpenGuide) 
        {
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        }
		else
        {
            StartCoroutine(PauseBetwen());
        }
	}

	private void StartAnim()
	{
		// Clearing the flag here means a later EndOfShow destroys the object, and ShowIndexBox may
		// restart clip 0 on its own.
		if (isOpenGuide)
		{
			isOpenGuide = false;

            dogAnim.StopAndResetFrame();
            dogAnim.Play(0);
			dogAnim.animationCompleteDelegate = AnimationCompleteDelegate;
		}
		else
		{
            dogAnim.StopAndResetFrame();
		}
	}

    private void SetCurrentTipText()
    {
        // Only indices below indexBox.Length - 1 set text, e.g. with 5 markers keys "guide0" to
        // "guide3"; the last index keeps the previous text.
        if (curIndexPic < indexBox.Length - 1)
        {
            lblCloud.text = Localization.instance.Get("guide" + curIndexPic.ToString());
        }
    }

	private void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// The cloud opens only when a clip completes away from the final picture and the cloud is
		// hidden.
		if (curIndexPic != guidePictures.Length-1 && !cloud.active)
		{
            NGUITools.SetActive(cloud, true);
            SetCurrentTipText();
		}
	}

	private void ShowIndexBox(int index)
	{
        SetCurrentTipText();

		indexBox[index].color = new Color(1,1,1,1);		
		ActiveAnimation.Play(indexBox[index].GetComponent<Animation>(), AnimationOrTween.Direction.Forward);

		// On the final picture clip 1 plays and the cloud hides, but only while the cloud's parent
		// is active.
		if (index == guidePictures.Length-1)
		{
            if (cloud.transform.parent.gameObject.active)
            {
                dogAnim.Play(1);
                if (cloud.active)
                {
                    NGUITools.SetActive(cloud, false);
                }
            }
		}
		else
		{
            // Elsewhere clip 0 restarts only after the open flag is cleared and another clip is
            // playing.
            if (!isOpenGuide)
            {
                if (dogAnim.clipId != 0)
                {
                    dogAnim.StopAndResetFrame();
                    dogAnim.Play(0);
                }
            }
		}
        
	}

	private void HideIndexBox(int index)
	{
		indexBox[index].color = startColorBox;
        
	}

    System.Collections.IEnumerator PauseBetwen()
    {
        yield return new WaitForSeconds(0.3f);
        StartAnim();
    }

    private void ShowPlayButton()
    {
        // The play button returns only when the guide is no longer open and the button is hidden.
        if (!isOpenGuide && !GameOverManager.buttonPlay.active)
        {
            NGUITools.SetActive(GameOverManager.buttonPlay, true);
        }
    }
}
