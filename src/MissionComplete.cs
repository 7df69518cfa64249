/*
 * Plays the mission summary after a run. Each completed mission slides in, its stars go to the
 * rank window, and ranks advance as their star counts are filled. On Game.ResultScreenShow the
 * window activates; after timeWait, ShowMissionComplete either starts the mission loop or, if
 * there are no completed missions, goes to the game-over screen through the loading screen.
 * ShowCompleteMission and ShowWithWait call each other until every mission has been shown. They
 * share indexCompleteMission, earnStars and indexRank. LateUpdate records the anchored layout once
 * and parks the window off screen.
 */
using UnityEngine;
using System.Collections;

public class MissionComplete : MonoBehaviour
{
	public UISprite missionIcon;
	public UILabel missionDesc;

	public MissionStars stars;
	public RankWindow rank;
	
	public CurrentMissions currentMissionWindow;
	public UISprite iconDone;
	public ParticleEmitter iconDoneEffect;
	
	public GameOverManager mGameOver;
	public float timeWait;
	
	public SkipCalculationMission skipCalculationMission;
	
	/// <summary>
	/// Null when no mission was completed, which sends ShowMissionComplete straight to the
	/// game-over path.
	/// </summary>
	MissionGroup.Mission[] _completeMission;
	
	/// <summary>
	/// earnStars is the running star total inside the rank being filled; earnStarsBefore is what
	/// the rank window held before it.
	/// </summary>
	int earnStars;
	int earnStarsBefore;
	
	int indexCompleteMission;
	
	/// <summary>
	/// Index of the rank being filled, starting one above the player's previous rank.
	/// </summary>
	int indexRank;
	
	bool _isInitPositions;
	
	
	Vector3 _fromPos = Vector3.zero;
	Vector3 _toPos = Vector3.zero;
	
	public UIAnchor anchor;
	
	int _drawCount = 0;
	
	void Start()
	{
        Game.ResultScreenShow += WaitAndShowComplete;
	}
	
	void OnDestroy()
	{
        Game.ResultScreenShow -= WaitAndShowComplete;
	}
	
	
	void LateUpdate()
	{
		// Waits two LateUpdates so the UIAnchor has placed the window and records that spot as
		// _toPos. It then disables the anchor so it no longer pulls the window back. With a screen
		// width of 1024, the off-screen start is x = 2048.
		if(!_isInitPositions)
		{
			_drawCount++;
			if(_drawCount > 1)
			{
				_toPos = new Vector3(transform.localPosition.x, transform.localPosition.y, -10);
				_fromPos = new Vector3(Screen.width*2, transform.localPosition.y, -10);
				
				anchor.enabled = false;
				
				_isInitPositions = true;
				transform.localPosition = _fromPos;
				
				gameObject.SetActiveRecursively(false);
			}
		}
	}
    void StartShowResults()
    {
        StartCoroutine(PauseBetwen());
    }

    void WaitAndShowComplete()
    {
        gameObject.SetActiveRecursively(true);
        StartShowResults();
        
    }

    void ShowMissionComplete()
    {
        Game.TriggerPlayerOpenMenu("gameOverMission");

        GameOverManager.isGameStarted = false;
		mGameOver.ShowTopMenu();
		
		indexCompleteMission = 0;
		
		earnStarsBefore = Game.missionManager.rankHelper.previousStarsCount;
		earnStars = earnStarsBefore;
	
		_completeMission = Game.missionManager.GetComplitMissions();
		// The rank being filled is the one after the previous rank, so its index is one higher.
		indexRank = Game.missionManager.rankHelper.GetPreviousRank().index + 1;
		GameManager.musicManager.ChangeCurrentMusicVolume(GameManager.musicManager.GetCurrentMusicVolume() * 0.5f);
		
		if(_completeMission != null)
		{
            if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
            {
			    Game.player.PlayClipOnce(Player.soundData.menuAppear, Player.soundData.menuAppearVolume);
            }
			rank.gameObject.SetActiveRecursively(true);
			currentMissionWindow.gameObject.SetActiveRecursively(true);
			
			rank.ShowWindowRank(Game.missionManager.rankHelper.GetRank(indexRank));
			
			rank.ShowStarImmediatelyNow(earnStarsBefore);
						
			ShowCompleteMission(indexCompleteMission);
			
		}
		else
		{
			skipCalculationMission.Diactivate();
            UIManager.loadingScreen.Show(true, gameObject, "ShowGameOverScreenAfterLoadingScreen");
		}
    }

	void ShowGameOverScreenAfterLoadingScreen()
	{
        GameOverManager.isGameStarted = false;
		mGameOver.ShowTopMenu();

        SocialNetworkManager.lastTravelDistance = Game.player.distanceTraveled;
        gameObject.SetActiveRecursively(false);
		mGameOver.ShowGameOverScreen(gameObject, false);
	}
	
	
	void ShowCompleteMission(int idxMission)
	{
		// Both callers pass indexCompleteMission, so the bound check and the element index agree.
		if(indexCompleteMission < _completeMission.Length)
		{
			missionIcon.spriteName = _completeMission[idxMission].pictureSpriteName;
			// needCount of 1 formats as an empty string, and any other count is inserted. For
			// example, 5 inserts "5".
			missionDesc.text = string.Format(Localization.instance.Get("msn" + _completeMission[idxMission].type + _completeMission[idxMission].id), _completeMission[idxMission].needCount == 1 ? string.Empty : _completeMission[idxMission].needCount.ToString("0"));
			stars.ShowStars(_completeMission[idxMission].starsCount);
			
            if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
            {
                Game.player.PlayClipOnce(Player.soundData.menuAppear, Player.soundData.menuAppearVolume);
            }
			SpringPosition.Begin(gameObject, _toPos, 24);
			
			iconDone.cachedTransform.localScale = new Vector3(0, 0, 1);
			
			// The stars are added before the animation, so ShowWithWait shows the new total.
			earnStars += _completeMission[idxMission].starsCount;
			
			indexCompleteMission++;
			
			StartCoroutine(ShowWithWait());
			
		}
	}
	
	
	IEnumerator ShowWithWait()
	{
		yield return new WaitForSeconds(0.8f);
		
        if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
        {
            Game.player.PlayClipOnce(Player.soundData.jackdaw, Player.soundData.jackdawVolume);
        }
		ActiveAnimation.Play(iconDone.GetComponent<Animation>(), AnimationOrTween.Direction.Forward);
		
		iconDoneEffect.Emit();
		
		yield return new WaitForSeconds(0.6f);
		
		stars.HideEarnedStars();
		
		yield return new WaitForSeconds(0.4f);
		
		rank.ShowStarsAndWait(earnStars);
		
		yield return new WaitForSeconds(1f);
		
		
		// For example, if the rank needs 10 stars and earnStars reaches 12, the surplus of 2
		// carries into the next rank. At most one rank is advanced per mission.
		if(Game.missionManager.rankHelper.GetRank(indexRank) != null && earnStars >= Game.missionManager.rankHelper.GetRank(indexRank).starsCount)
		{
            if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
            {
			    Game.player.PlayClipOnce(Player.soundData.menuDisappear, Player.soundData.menuDisappearVolume);
            }
			
			rank.MovePanel(false);
			
			yield return new WaitForSeconds(0.8f);

			earnStarsBefore = earnStars - Game.missionManager.rankHelper.GetRank(indexRank).starsCount;
			earnStars = earnStarsBefore;
			
			indexRank++;
			
			// If no further rank exists, the rank window stays moved out.
			if(Game.missionManager.rankHelper.GetRank(indexRank) != null)
			{
                if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
                {
				    Game.player.PlayClipOnce(Player.soundData.menuAppear, Player.soundData.menuAppearVolume);
                }
				rank.ShowWindowRank(Game.missionManager.rankHelper.GetRank(indexRank));
				rank.ShowStarImmediatelyNow(earnStars);
				
                if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
                {
				    Game.player.PlayClipOnce(Player.soundData.showNextRank, Player.soundData.showNextRankVolume);
                }
			}
			
		}
	
        if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
        {
            Game.player.PlayClipOnce(Player.soundData.menuDisappear, Player.soundData.menuDisappearVolume);
        }
		SpringPosition.Begin(gameObject, _fromPos, 24);
		
		yield return new WaitForSeconds(2);
		
		stars.ResetPosEarned();
		
		// Loops back for the next mission; after the last one, both windows close and the current
		// missions list is rebuilt.
		if(indexCompleteMission < _completeMission.Length)
		{
			ShowCompleteMission(indexCompleteMission);
			yield return new WaitForSeconds(2);
		}
		else
		{
			skipCalculationMission.Diactivate();
            rank.MovePanel(true);
			
            if(GameManager.currentScreen != GameManager.UIScreenType.ScreenStartGame)
            {
                Game.player.PlayClipOnce(Player.soundData.menuDisappear, Player.soundData.menuDisappearVolume);
            }
			
			currentMissionWindow.DeleteCurrentMissions();
			
			yield return new WaitForSeconds(1);
			
			currentMissionWindow.ShowCurentUncompleteMissions();
			
			gameObject.SetActiveRecursively(false);
			
			rank.gameObject.SetActiveRecursively(false);
		}
	}
	
	IEnumerator PauseBetwen()
    {
        yield return new WaitForSeconds(timeWait);
        ShowMissionComplete();
    }
	
	public void Skip()
	{
		// _toPos is still zero until LateUpdate has measured the layout, so Skip before that does
		// nothing; nor does it once the window is hidden, as no count is left to skip.
		if(_toPos != Vector3.zero && gameObject.active)
		{
			// This stops the mission loop and any pending PauseBetwen before the game-over screen
			// is shown.
			StopAllCoroutines();
			
			transform.localPosition = _fromPos;
			
			UIManager.loadingScreen.Show(true, gameObject, "ShowGameOverScreenAfterLoadingScreen");
		}
	}
}
