/*
 * Keeps score for the current run and a saved leaderboard. Activate subscribes private handlers to
 * Game's static events and loads the table. GameStart resets all counters and fixes the rank and
 * height coefficients. Pickup events add rank × base value × height points to both the current and
 * overall score. Stage, game-completion and GameOver bonuses go only to the overall score. The
 * _isAddScore flag gates IsPlayerScoreHitToTop so a finished run is offered to the leaderboard
 * once. AddPlayerScoreToTable inserts the score and writes the table as JSON.
 */
using System.IO;
using LitJson;

using UnityEngine;

/// <summary>
/// Подсчет очков для лидерборда.
/// </summary>
public class ScoresManager : BaseGameLogicManager
{
    public ScoresData scoresDefaults;
    public ScoresTable scoresTable;
    
    public int overalPlayerScore;
    public int currentPlayerScore;
    
    public int distancePlayerScore;
    public int completeGameScore;
    public int completeStageScore;
    public int speedScore;
    
    private float _currentTravelTime;
    private bool _isCalcTravelTime;
    /// <summary>
    /// Starts true, so before the first GameStart, IsPlayerScoreHitToTop reports -1.
    /// </summary>
    private bool _isAddScore = true;
    private float _rankCoeef;
    private float _heightCoeef;
    
    public void SetAddToScore(bool value)
    {
        _isAddScore = value;
    }
    
    /// <summary>
    /// Returns -1 if the score is already in the table or no run has started; -2 if the overall
    /// score is zero or negative; otherwise ScoresTable.IsHitToTop's 0, 10 or -2.
    /// </summary>
    public int IsPlayerScoreHitToTop()
    {
        if (_isAddScore == true)
        {
            return -1;
        }
        
        if (overalPlayerScore > 0)
        {
            return scoresTable.IsHitToTop(overalPlayerScore);
        }
        
        return -2;
    }
    
    public void AddPlayerScoreToTable(string userName)
    {
        // Setting the flag first makes any later IsPlayerScoreHitToTop call return -1, so the same
        // run can't be added twice.
        _isAddScore = true;
        scoresTable.AddScore(userName, overalPlayerScore);
        if (GameManager.rateAppManager.IsShowRateAppWindow() == true)
        {
            RateAppManager.isAddScore = true;
        }
        // Scores are reported to the game center only outside kid mode and only when a manager
        // exists.
        if(GameManager.isActiveKidMode == false && GameManager.gameCenterManager != null)
        {
            GameManager.gameCenterManager.ReportScore("BestScores", overalPlayerScore);
        }
        Save();
    }
    
    public void Reset()
    {
        overalPlayerScore = 0;
        currentPlayerScore = 0;
        
        distancePlayerScore = 0;
        completeGameScore = 0;
        completeStageScore = 0;
        speedScore = 0;
    }
    
    /// <summary>
    /// Overall always grows; only pickups pass true, which also updates the run score and fires the
    /// change event.
    /// </summary>
    private void AddScore(int addScore, bool isCurrentScore)
    {
        if (isCurrentScore == true)
        {
            currentPlayerScore += addScore;       
            Game.TriggerPlayerChangeScore(addScore);
        }
        overalPlayerScore += addScore;
    }
    
    private void CalcHeightCoeef(float heightPercent)
    {
        // Lower flight earns more: with maxHeightCoefficient 2 and heightPercent 0.25, the result
        // is 1 + 0.75 × 2 = 2.5; at full height it is 1.
        _heightCoeef = 1 + (1 - heightPercent) * scoresDefaults.maxHeightCoefficient;
    }
    
    public static string GetFolderPath()
    {
        return string.Format("{0}/{1}",GameManager.GetDataPath(),"ScoresData");
    }
    
    public static string GetFilePath()
    {
        return string.Format("{0}/{1}",GetFolderPath(),"ScoresData.json");

    }   

    private void Load()
    {
        scoresTable.Load(GetFilePath());
    }
    
    private void Save()
    {
        // The folder is created first because ScoresTable.Save writes the file directly.
        if (Directory.Exists(GetFolderPath()) == false)
        {
            Directory.CreateDirectory(GetFolderPath());
        }
        scoresTable.Save(GetFilePath());
    }
       
    private void GameStart()
    {
        // Clearing this lets the score from this run be offered to the leaderboard after GameOver.
        _isAddScore = false;
        _isCalcTravelTime = true;
        _currentTravelTime = 0;
        
        _rankCoeef = Game.missionManager.rankHelper.GetCurrentRank().coeff;
        // The height is taken as a fraction of the vehicle's maxAltitude; PlayerChangeHeight later
        // passes its value straight in as that fraction.
        CalcHeightCoeef(Game.player.altitude / Game.player.vehicle.param.maxAltitude);
        
        currentPlayerScore = 0;
        
        distancePlayerScore = 0;
        overalPlayerScore = 0;
        completeGameScore = 0;
        completeStageScore = 0;
        speedScore = 0;
    }
    
    private void GameOver()
    {
        _isCalcTravelTime = false;
        // This is the expected time for the distance covered. With middleGameDistance 1000,
        // middleGameTime 100 and 500 travelled, it is 50 s.
        float speedScoreFloat = Game.player.distanceTraveled / scoresDefaults.middleGameDistance * scoresDefaults.middleGameTime;
        
        // A 40 s run then scores (50 − 40) × speedBonus × rank; runs slower than expected go
        // negative and give 0.
        speedScoreFloat = (speedScoreFloat - _currentTravelTime) * scoresDefaults.speedBonus * _rankCoeef;
        
        if (speedScoreFloat > 0)
        {
            speedScore = (int)speedScoreFloat;
            AddScore(speedScore, false);
        }
        else
        {
            speedScore = 0;
        }
        
        // The distance score is truncated to an int on its own, added to the overall score only,
        // and the total is broadcast afterwards.
        float distanceScoreFloat = _rankCoeef * Game.player.distanceTraveled * scoresDefaults.distance;
        distancePlayerScore  += (int)distanceScoreFloat;

        AddScore((int)distanceScoreFloat, false);
        Game.TriggerPlayerGetOverallScores(overalPlayerScore);

    }
    
    private void PlayerCompletePhase(Phase.UIPhaseType phaseType)
    {
        // Each bonus is truncated after scaling: a rank of 1.5 × completeStage 10 gives 15.
        float stageScoreFloat = _rankCoeef * scoresDefaults.completeStage;
        completeStageScore += (int)stageScoreFloat;

        AddScore((int)stageScoreFloat, false);
    }
    
    private void PlayerCompleteGame()
    {
        float gameScoreFloat = _rankCoeef * (float)scoresDefaults.completeGame;
        completeGameScore += (int)gameScoreFloat;
        
        AddScore((int)gameScoreFloat, false);
    }
    
    private void PlayerTakeThought(Game.ChangeThoughtSource changeThoughtSource, int value)
    {
        // Only gains from thought objects score; changes from other sources, and losses, add
        // nothing.
        if (changeThoughtSource == Game.ChangeThoughtSource.ThoughtObject && value > 0)
        {
            float scoreFloat = _rankCoeef * (float)scoresDefaults.takeThought * _heightCoeef;
            AddScore((int)scoreFloat, true);
        }
    }
    
    private void PlayerTakeFood(int value, FoodSettings.FoodTypes foodType)
    {
    }
    
    private void PlayerUseVerticalAccelerator()
    {
        float scoreFloat = _rankCoeef * (float)scoresDefaults.verticalAccelerator * _heightCoeef;
        AddScore((int)scoreFloat, true);
    }
    
    private void PlayerCompleteMission(MissionGroup.Mission mission)
    {
        // starsCount is 1-based, so one star reads element 0; it must fall within the
        // completeMission array.
        float scoreFloat = _rankCoeef * (float)scoresDefaults.completeMission[mission.starsCount - 1] * _heightCoeef;
        AddScore((int)scoreFloat, true);
    }
    
    private void PlayerChangeHeight(float value)
    {
        CalcHeightCoeef(value);
    }
    
    private void PlayerTakeGear()
    {
        float scoreFloat = _rankCoeef * (float)scoresDefaults.takeGear * _heightCoeef;
        AddScore((int)scoreFloat, true);
    }
    
    private void PlayerTakePepper()
    {
        float scoreFloat = _rankCoeef * (float)scoresDefaults.takePepper * _heightCoeef;
        AddScore((int)scoreFloat, true);
    }
    
    private void PlayerTakeThoughtCluster(int take, int overal)
    {
        // The cluster bonus is paid only when every thought in the cluster was taken.
        if (take == overal)
        {
            float scoreFloat = _rankCoeef * (float)scoresDefaults.takeThoughtsCluster * _heightCoeef;
            AddScore((int)scoreFloat, true);
        }
    }
    
    public override void Activate()
    {
        _isCalcTravelTime = false;
        _currentTravelTime = 0;
        currentPlayerScore = 0;
        
        // Each call adds the handlers again, so a second Activate would make every event score
        // twice.
        Game.GameStart += GameStart;
        Game.GameOver += GameOver;
        
        Game.PlayerCompletePhase +=  PlayerCompletePhase;
        Game.PlayerCompleteGame += PlayerCompleteGame;
        
        Game.PlayerChangeThought +=  PlayerTakeThought;
        Game.PlayerTakeFood += PlayerTakeFood;
        Game.PlayerUseVerticalAccelerator += PlayerUseVerticalAccelerator;
        Game.PlayerCompleteMission += PlayerCompleteMission;
        Game.PlayerChangeHeight += PlayerChangeHeight;
        Game.PlayerTakeGear += PlayerTakeGear;
        Game.PlayerTakePepper += PlayerTakePepper;
        Game.PlayerTakeThoughtCluster += PlayerTakeThoughtCluster;
        
        Load();
    }
    
    private void Update()
    {
        // Travel time counts only between GameStart and GameOver, and feeds the speed bonus.
        if (_isCalcTravelTime == true)
        {
            _currentTravelTime += Time.deltaTime;
        }
    }
}
