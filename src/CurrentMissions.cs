/*
 * Builds the end-of-run mission list: one cloned row in table per uncompleted mission, then, after
 * a delay, each new mission dropped in below the last row with a spring and a sound. Row names are
 * kept in missions so DeleteCurrentMissions can destroy those rows on the next showing. With no
 * new missions, control goes straight back to the game-over screen. Otherwise the continue button
 * turns on after the last new row and leads through the loading screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CurrentMissions : MonoBehaviour 
{

	
	//----------------- UI Mission item ---------------------//
	public GameObject item;
	
	public UILabel missionDesc;		
	public UISprite missionIcon;

	//---------------------- Table ---------------------//
	public GameObject table;
	public MissionStars stars;
	//---------------------------------------------------//
	
	
	public UILabel iconNew;				
	public UIButtonMessage btnContinue;
	
	public float	 heightItem;
	public float	 padY;
	
	
	public GameObject bgFrame;
	public GameOverManager _gameover;
	
	
	private MissionGroup.Mission[] items;
	private MissionGroup.Mission[] newMissions;
	private int itemPlace;
	/// <summary>
	/// Local position of the last uncompleted row; new rows stack downward from it.
	/// </summary>
	private Vector3 lastItemPos;
	private List<string> missions;
	private Vector3  startPosTable;
	private bool isShowingMissions;
	private Vector3 showPos;
	
	public MissionStars starsNew;

	void Start () 
	{
		missions = new List<string>();
		// Cached so each showing can undo the table move made for exactly three new missions.
		startPosTable =  table.transform.localPosition;
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void ShowCurentUncompleteMissions()
	{
		Vector3 txtScale = transform.localScale;
		// Twenty times further left than bgPos, so the later spring slides the panel in from off
		// screen.
		transform.localPosition = new Vector3(-167f * txtScale.x * 20f, 102f * txtScale.y, 0);
		
		Vector3 bgPos = new Vector3(-167f * txtScale.x, 102f * txtScale.y, 0);
		
		
		isShowingMissions = true;
		
		if(item.active)
			NGUITools.SetActive(item, false);
		
		items = Game.missionManager.GetUnComplitMissions();     
		newMissions = Game.missionManager.GetNewMissions();
		
		itemPlace = 0;
		
		//reposition table
		table.transform.localPosition = startPosTable;
		
		//remove childs from table;
		DeleteCurrentMissions();
		table.GetComponent<UITable>().Reposition();
		
		if(items != null)
		{
			for(int i = 0; i< items.Length; i++)
			{
				// The needed count fills the localized format and is left empty when needCount is
				// exactly 1; for example 5 gives "5" and 2.6 gives "3".
				missionDesc.text = string.Format(Localization.instance.Get("msn"+items[i].type+items[i].id), (items[i].needCount == 1f) ? string.Empty : items[i].needCount.ToString("0"));
				missionIcon.spriteName = items[i].pictureSpriteName;
			
				GameObject newItem = NGUITools.AddChild(table, item);
				table.GetComponent<UITable>().Reposition();
				// DeleteCurrentMissions finds rows by these "missionN" names.
				newItem.name = "mission"+(i+1);
				
				GameObject starsObject = newItem.transform.FindChild("stars").gameObject;
				starsObject.SendMessage("ShowStars", items[i].starsCount);
				missions.Add(newItem.name);
				table.GetComponent<UITable>().Reposition();
				itemPlace++;
				if(i+1 == items.Length)
					lastItemPos = newItem.transform.localPosition;
				
				
			}
			
			ActivateBtnContinue(false);

				
		}
		
		if(newMissions != null)
		{
			
		    if(newMissions.Length == 3)
			{
				table.transform.localPosition = new  Vector3(13f, 120f, -0.3f);
			}
			SpringPosition.Begin(gameObject, bgPos ,23f);
		
			StartCoroutine( ShowNewMission() );
		}
		else
		{
			// With no new missions the continue button is not enabled on this path; the game-over
			// screen takes over at once.
			isShowingMissions = false;
			_gameover.ShowGameOverScreen(gameObject, false);
			gameObject.SetActiveRecursively(false);
		}
	
	}
	
	
    IEnumerator ShowNewMission()
	{
		
		
		yield return new WaitForSeconds(0.7f);
		
	
		if(newMissions != null){ 
		
		
		  for(int i = 0; i < newMissions.Length; i++)
		  {
			// A fixed anchor stands in when no uncompleted row exists; itemPlace is nonzero after
			// the first pass, so this runs at most once per showing.
			if(itemPlace == 0)
			{
				lastItemPos = new Vector3(60f, heightItem + padY - 11f ,0f);
			}
			
				missionDesc.text = string.Format(Localization.instance.Get("msn"+newMissions[i].type+newMissions[i].id), (newMissions[i].needCount == 1f) ? string.Empty : newMissions[i].needCount.ToString("0"));
				missionIcon.spriteName = newMissions[i].pictureSpriteName;
			
				if(item.active)
					NGUITools.SetActive(item, false);
			
				GameObject newItem = NGUITools.AddChild(table, item);
			
				
				newItem.name = "mission"+(itemPlace+1);
				// Each row drops from y 1000 to its slot: with heightItem 50, padY 10 and anchor y
				// 0, rows settle at -60, -120 and -180, 0.8 s apart.
				newItem.transform.localPosition = new Vector3(lastItemPos.x, 1000, 0f);
				missions.Add(newItem.name);
				
				
				
				
				GameObject starNew = newItem.transform.FindChild("stars").gameObject;
				starNew.SendMessage("ShowStars", newMissions[i].starsCount);
				
				starNew.transform.FindChild("new").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("lblNew");
				
				SpringPosition.Begin(newItem, new Vector3(lastItemPos.x, lastItemPos.y  - (heightItem + padY) * (i + 1), 0f), 16f);
				
				itemPlace++;
				
				Game.player.PlayClipOnce(Player.soundData.menuAppear, Player.soundData.menuAppearVolume);
				
				yield return new WaitForSeconds(0.8f);
		    }
			ActivateBtnContinue(true);
		}
	}
	
	void ActivateBtnContinue(bool isEnable)
	{
		btnContinue.enabled = isEnable;
	}
	
	
	public void OnContinue()
	{
		// The loading screen calls back by this method name, so it must match
		// ContinueActionAfterLoadingScreen.
		UIManager.loadingScreen.Show(true, gameObject,"ContinueActionAfterLoadingScreen");

	}

	void ContinueActionAfterLoadingScreen()
	{
		_gameover.EnableGameOver(true);
		_gameover.ShowGameOverScreen(gameObject, false);
		isShowingMissions = false;

		// The panel is sprung far to the left rather than disabled; DisableMissions deactivates it
		// only while isShowingMissions is false.
		SpringPosition.Begin(gameObject, new Vector3(-3000, 0, 2), 23f);
	}
	
	
	public void DeleteCurrentMissions()
	{
		//Destroy all childs from missions table
		if(missions != null)
		{
			for(int i = 0; i < missions.Count ; i++)
			{
				if(missions[i] != null)
				{
					Transform go = table.transform.FindChild(missions[i]);
					
					if(go != null)
					{
						Destroy(go.gameObject);
					}
					
				}
				
			}
		}
	}
	
	void DisableMissions()
	{
		if(!isShowingMissions)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
}
