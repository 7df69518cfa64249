/*
 * Shows the high score list. ShowTableData clones the item template once per entry of the scores
 * manager's table under table, repositions the rows and calls Open, which dims the screen and
 * places the window in front of the tint. Close, which is also the escape handler while the list
 * is up, destroys the rows by name, restores the anchor and may open the result window or the rate
 * dialog.
 */
using UnityEngine;
using System.Collections;

public class HighScoresTable : MonoBehaviour
{
	public GameObject item;
	public UILabel place;
	public UILabel userName;
	public UILabel score;
	public UISlicedSprite itemFrame;
	public UISlicedSprite tintBg;
	public UISlicedSprite bg;
	public float Ypad;
	public GameObject btnGC;
	public GameObject btnAgain;
	public GameObject table;
	private bool isLoaded;
	private bool isOpenTable;
	private bool bWillShowScores;
	private string[] arrItems;
	
	void Start()
	{
		// The leaderboard button starts off-screen at twice the screen width.
		btnGC.transform.localPosition = new Vector3(Screen.width * 2, Screen.height * 0.01f, 0f);
		EnableHSWindow(false);
	}

	public void EnableHSWindow(bool yes)
	{
		if(gameObject.active != yes)
			NGUITools.SetActive(gameObject, yes);
	}

	public void ShowTableData(bool bShowscores)
	{
		GameManager.onPressEscapeBtn = Close;

		Game.TriggerPlayerOpenMenu("highScores");

		EnableHSWindow(true);
		bWillShowScores = bShowscores;
		if(item.active == true)
			NGUITools.SetActive(item, false);
		// Holds the names of the created rows, with ten slots indexed by row number, so
		// DeleteItems can find them later.
		arrItems = new string[10];
		ScoresTable.ScoreItem[] scores = GameManager.scoresManager.scoresTable.table;

		DeleteItems();

		for(int i = 0; i < scores.Length; i++)
		{
			userName.text = scores[i].name;
			score.text = scores[i].count.ToString();
			// The template's labels are set before AddChild clones it, so each row copies them;
			// row index 2 shows place "3".
			place.text = (i + 1).ToString();

			GameObject child = NGUITools.AddChild(table, item);
			child.name = "item" + i.ToString();
			arrItems[i] = child.name;

			// The entry flagged isLast gets all of its labels tinted green.
			if(scores[i].isLast == true)
			{
				UILabel[] lbls = child.GetComponentsInChildren<UILabel>();

				foreach(UILabel lbl in lbls)
				{
					lbl.color = new Color(0.55f, 1f, 0.45f, 1f);
				}
			}
			// Odd rows (1, 3, 5, …) disable their first sliced sprite, giving alternating row
			// backgrounds.
			if(i % 10 % 2 == 1)
				child.GetComponentInChildren<UISlicedSprite>().enabled = false;
		}

		table.GetComponent<UITable>().Reposition();

		isLoaded = true;
		Open();
	}

	/// <summary>
	/// The anchor is re-enabled so the window returns to its anchored position. bWillShowScores,
	/// set to true by name submission, opens the result window with the again button through the
	/// GameOverManager on btnAgain's parent. The rate flag is cleared before the dialog, so it
	/// shows once per added score.
	/// </summary>
	private void Close()
	{
		GameManager.onPressEscapeBtn = null;

		if(isOpenTable == true)
		{
			isOpenTable = false;
		}

		if(tintBg.enabled == true)
		{
			tintBg.enabled = false;
		}
		btnGC.SetActiveRecursively(false);
		tintBg.transform.localPosition = new Vector3(0f, 0f, 0f);

		gameObject.GetComponent<UIAnchor>().enabled = true;

		isLoaded = true;
		DeleteItems();

		if (btnAgain != null && btnAgain.active == false)
			NGUITools.SetActive(btnAgain, true);
		EnableHSWindow(false);
		if(bWillShowScores)
		{
			btnAgain.transform.parent.GetComponent<GameOverManager>().resultWindow.ShowResultWindow(false, true);
		}

		if (GameManager.rateAppManager.IsShowRateAppWindow() && RateAppManager.isAddScore)
		{
			RateAppManager.isAddScore = false;
			UIManager.CreateAndShowRateDialogScreen();
		}
	}

	/// <summary>
	/// The tint sits at z -50 and is scaled to the screen plus margins: 960 by 640 with Ypad 40
	/// gives 1000 by 720. The anchor is disabled so the window can hold its spot at z -51. Without
	/// an authenticated leaderboard service the button's collider is off and its sprites and label
	/// drop to 0.3 alpha.
	/// </summary>
	private void Open()
	{
		if(isOpenTable == false)
		{
			isOpenTable = true;
		}
		
		if(tintBg.enabled == false)
		{
			tintBg.enabled = true;
		}
		tintBg.transform.localPosition = new Vector3(0f, 0f, -50f);
		tintBg.transform.localScale = new Vector3(Screen.width + Ypad, Screen.height + Ypad * 2, 1f);

		if(isLoaded)
		{
			gameObject.GetComponent<UIAnchor>().enabled = false;
			gameObject.transform.localPosition = new Vector3(0f, -Ypad, -51f);
		}

		UISprite[] sprites = btnGC.GetComponentsInChildren<UISprite>();
		BoxCollider coll = btnGC.GetComponentInChildren<BoxCollider>();
		UILabel lbl = btnGC.GetComponentInChildren<UILabel>();
		bool enableGC = (GameManager.gameCenterManager != null) && GameManager.gameCenterManager.IsUserAuthenticated();
		coll.enabled = enableGC;
		lbl.alpha = enableGC ? 1f : 0.3f;
		foreach(UISprite sprt in sprites)
		{
			if (enableGC)
			{
				sprt.alpha = 1f;
			}
			else
			{
				sprt.alpha = 0.3f;
			}
		}
		btnGC.SetActiveRecursively(false);
	}

	IEnumerator ShowBtnGC()
	{
		yield return new WaitForSeconds(0.6f);
		SpringPosition.Begin(btnGC, new Vector3(gameObject.transform.localPosition.x + bg.cachedTransform.localScale.x / 2 + 70 + 20, gameObject.transform.localPosition.y - bg.cachedTransform.localScale.y / 2 + 170 - 10, 0f), 42f);
	}

	public void OnGCBtn()
	{
		if(GameManager.gameCenterManager != null)
		{
			GameManager.gameCenterManager.ShowLeaderboard();
		}
	}

	/// <summary>
	/// Rows are found by the names stored in arrItems; empty slots are skipped.
	/// </summary>
	private void DeleteItems()
	{
		for(int i = 0; i < arrItems.Length; i++)
		{
			if(arrItems[i] != null)
				GameObject.Destroy(table.transform.FindChild(arrItems[i]).gameObject);
		}
	}
}
