/*
 * Name-entry panel for a score that reached the table: ShowNewHighScore fills in the saved name,
 * sets the title and puts the panel in front of its tint, and OnSubmit saves the name, adds the
 * score and opens the table in its mode that ends in the result window.
 */
using UnityEngine;

public class NewHighScores : MonoBehaviour
{
	public UILabel userName;
	public HighScoresTable tablescores;
	public UISlicedSprite tintBg;
	public UISprite btnSubmit;
	public UILabel lblTitle;
	public float wide;
	
	void Start()
	{
		
	}
	
	void Update()
	{		
		
	}
	
	public void ShowNewHighScore(bool isNewRecord)
	{		
		userName.text = PlayerPrefs.GetString("userNameString", "Player 1");
		if(isNewRecord)
			lblTitle.text = Localization.instance.Get("ttlNewHighscore");
		else
			lblTitle.text = Localization.instance.Get("ttlYourScores");
		if(gameObject.active == false)
			NGUITools.SetActive(this.gameObject, true);
		if(tintBg.enabled == false)
		{
			tintBg.enabled = true;
		}
		tintBg.transform.localPosition = new Vector3(0f, 0f, -15f);
		// Tint at z -15 with the panel at -16; the tint is scaled to the screen plus wide on each
		// side horizontally and twice that vertically.
		tintBg.transform.localScale = new Vector3(Screen.width + wide, Screen.height + wide * 2, 1f);	
		gameObject.transform.localPosition = new Vector3(0f, 0f, -16f);
	}
	
	private void OnSubmit(GameObject go)
	{		
		// Names must be 1 to 12 characters; anything else is ignored and the panel stays open.
		if(userName.text.Length < 1 || userName.text.Length > 12)
			return;
		
		PlayerPrefs.SetString("userNameString", userName.text);
		
		Game.scoresManager.AddPlayerScoreToTable(userName.text);
		// The panel moves to z 6 and is hidden before the table opens with true, so closing the
		// table opens the result window.
		gameObject.transform.localPosition = new Vector3(0f, 0f, 6f);
		if(gameObject.active == true)
			NGUITools.SetActive(this.gameObject, false);
		tablescores.ShowTableData(true);
	}	
}
