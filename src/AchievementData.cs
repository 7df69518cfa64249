/*
 * Tracks progress of a set of game achievements held in a Unity ScriptableObject, and persists
 * each achievement to its own JSON file. Activate on the container runs each achievement's
 * Activate, which resets defaults, loads the saved file over them and, unless the achievement is
 * already done, subscribes handlers to static Game events chosen by its type. The event handlers
 * feed ChangeCurrentValue, which adds to or overwrites currentCount, marks the achievement done
 * once it reaches needCount, detaches the handlers and saves. Flag-style achievements keep a
 * boolsData dictionary of named flags that must all become true, and game-center progress is
 * reported as a percentage of needCount.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;

/// <summary>
/// Container methods fan out to each configured entry; the per-achievement logic lives in the
/// nested Achievement class.
/// </summary>
public class AchievementData : ScriptableObject
{
  /// <summary>
  /// Each entry's type selects its save file, events and flag set, so two entries of the same type
  /// would read and write one JSON file.
  /// </summary>
  public Achievement[] achievements;

  /// <summary>
  /// Call this before gameplay events fire; each achievement loads its saved state and subscribes
  /// only if it is not yet done.
  /// </summary>
  public void Activate()
  {
    for (int i = 0; i < achievements.Length; ++i)
      achievements[i].Activate();
  }

  /// <summary>
  /// Detaches every achievement, including completed ones; removing a handler that was never added
  /// leaves the event unchanged.
  /// </summary>
  public void Disactivate()
  {
    for (int i = 0; i < achievements.Length; ++i)
      achievements[i].Disactivate();
  }

  /// <summary>
  /// Applies an externally supplied percentage to the entry whose game-center id, the group suffix
  /// followed by the type name, equals achivID; flag-style entries with non-null boolsData are
  /// skipped. For example, needCount 5 and progress 40 give currentCount 2 and a save; progress 100
  /// or more marks the entry done, sets the count to needCount, unsubscribes and saves. This path
  /// does not report back to game center.
  /// </summary>
  public void SetAchievementProgress(string achivID, double progress)
  {
    foreach (Achievement a in achievements)
      if (a.gameCenterGroupSuffix + a.type.ToString() == achivID && a.boolsData == null)
      {
        if (progress >= 100)
        {
          a.isDone = true;
          a.currentCount = a.needCount;
          a.UnSubscribleToEvents();
          a.Save();
        }
        else
        {
          // The double percentage is narrowed to float before scaling, so 25.0 with needCount 8
          // yields 2, and isDone stays false.
          a.currentCount = a.needCount * ((float)progress / 100f);
          a.Save();
        }
      }
  }

  /// <summary>
  /// Returns every entry to its defaults and writes them to disk. Unsubscribing before subscribing
  /// keeps still-active entries from getting duplicate handlers, and it reattaches handlers for
  /// entries that had completed and detached.
  /// </summary>
  public void ResetAchievementsProgress()
  {
    foreach (Achievement a in achievements)
    {
      a.InitDefaultValues();
      a.UnSubscribleToEvents();
      a.Save();
      a.SubscibleToEvents();
    }
  }

  /// <summary>
  /// Compares counts rather than isDone, so a flag-style entry counts only once its currentCount
  /// has been raised to needCount; an empty array returns true.
  /// </summary>
  public bool CheckOnCompleteAllAchievements()
  {
    foreach (Achievement a in achievements)
      if (a.currentCount < a.needCount)
        return false;
    return true;
  }

  /// <summary>
  /// Serializable so the configured fields can be stored in the asset; isDone, currentCount and
  /// boolsData are overwritten by InitDefaultValues and Load on activation.
  /// </summary>
  [System.Serializable]
  public sealed class Achievement
  {
    /// <summary>
    /// Selects the event subscriptions, the default flag keys, the handler branches and the save
    /// file number.
    /// </summary>
    public AchievementType type;
    /// <summary>
    /// Prefix of the game-center id; with suffix "x_" and type Condor the id is "x_Condor".
    /// </summary>
    public string gameCenterGroupSuffix = string.Empty;
    /// <summary>
    /// Named flags for achievements that complete when every flag is true; null marks a
    /// counter-style type for SetAchievementProgress and CheckForComplete.
    /// </summary>
    public Dictionary<string, bool> boolsData;
    /// <summary>
    /// Kept as a float in memory but written to and read from JSON as an int, so 12.7 is saved as
    /// 12.
    /// </summary>
    public float currentCount;
    public float needCount;
    public string rusDescription;
    /// <summary>
    /// Once true, ChangeCurrentValue and the guarded handlers ignore further events.
    /// </summary>
    public bool isDone;
    /// <summary>
    /// When set, GameStart resets the count to zero at the start of each game, so the goal must be
    /// reached within one game; this affects only types that subscribe to GameStart.
    /// </summary>
    public bool isOneGame;

    /// <summary>
    /// A done achievement reports complete. Otherwise only a flag-style one can, when every flag is
    /// true, and a counter-style one returns false. For example, Bicyclist with sands true and
    /// tropic false returns false.
    /// </summary>
    private bool CheckForComplete()
    {
      if (isDone)
        return true;
      if (boolsData != null)
      {
        foreach (KeyValuePair<string, bool> kvp in boolsData)
          if (!kvp.Value) return false;
        return true;
      }
      return false;
    }

    /// <summary>
    /// This is the single path by which handlers move progress: isAdd adds value, otherwise value
    /// replaces the count, as in streak restarts and resets to 0. Reaching needCount marks the
    /// achievement done, detaches it and saves. For example, needCount 10 and count 9 plus 5 gives
    /// 14, completes, and reports 140 percent.
    /// </summary>
    private void ChangeCurrentValue(float value, bool isAdd)
    {
      if (isDone)
        return;

      if (isAdd)
        currentCount += value;
      else
        currentCount = value;

      if (currentCount >= needCount)
      {
        isDone = true;
        UnSubscribleToEvents();
        Save();
      }
      if (GameManager.gameCenterManager != null && isDone)
        GameManager.gameCenterManager.ReportProgress(gameCenterGroupSuffix + type.ToString(), currentCount / needCount * 100);
    }

    // var isOneGame reset value
    private void GameStart()
    {
      // A done achievement keeps its count here because ChangeCurrentValue returns early once
      // isDone is set.
      if (isOneGame)
        ChangeCurrentValue(0, false);

      // HelicopterPilot's flag covers only the current game, so it is cleared here before any
      // vehicle change in that game can set it.
      if (type == AchievementType.HelicopterPilot)
        boolsData["isUseAnyDifferentVehicle"] = false;
    }

    /// <summary>
    /// Every subscribed achievement reports its current percentage at game end and persists; for
    /// example, count 3 of need 12 reports 25.
    /// </summary>
    private void GameOver()
    {
      if (GameManager.gameCenterManager != null)
        GameManager.gameCenterManager.ReportProgress(gameCenterGroupSuffix + type.ToString(), currentCount / needCount * 100);

      Save();
    }

    /// <summary>
    /// Runs after a flag is set: it saves the flags, then adds 1 to the count once all flags are
    /// true. HelicopterPilot returns early because its single flag, once true, blocks completion;
    /// it completes through PlayerCompleteGame instead.
    /// </summary>
    private void BoolEventCheck()
    {
      if (type == AchievementType.HelicopterPilot)
        return;

      Save();

      if (CheckForComplete())
        ChangeCurrentValue(1, true);
    }

    private void PlayerIsFrosenAndTakeFrosenFruit()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    private void PlayerThunderAbsorption()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Shared by Universal, which sets one flag per vehicle reached, and HelicopterPilot, which
    /// records any switch to a vehicle other than Gyro.
    /// </summary>
    private void PlayerChangeVehicle(Player.VehicleType oldVehicle, Player.VehicleType newVehicle)
    {
      if (!isDone)
      {
        switch (type)
        {
          case AchievementType.HelicopterPilot:
            if (newVehicle != Player.VehicleType.Gyro)
              boolsData["isUseAnyDifferentVehicle"] = true;
            break;
          case AchievementType.Universal:
            // A vehicle without a case leaves the flags unchanged, though BoolEventCheck still
            // runs below.
            switch (newVehicle)
            {
              case Player.VehicleType.Gyro: boolsData["gyro"] = true; break;
              case Player.VehicleType.Orni: boolsData["orni"] = true; break;
              case Player.VehicleType.Hover: boolsData["hover"] = true; break;
              case Player.VehicleType.Airplane: boolsData["plane"] = true; break;
              case Player.VehicleType.Rocket: boolsData["rocket"] = true; break;
            }
            break;
        }
        BoolEventCheck();
      }
    }

    /// <summary>
    /// The menu name is used directly as a key, so a name not in the default set adds a new flag
    /// that must also become true before completion.
    /// </summary>
    private void PlayerOpenMenu(string menuName)
    {
      if (!isDone)
      {
        boolsData[menuName] = true;
        BoolEventCheck();
      }
    }

    /// <summary>
    /// Maps each phase to the key InitDefaultValues creates for it; for example, Mounatins sets
    /// "rock".
    /// </summary>
    private void PlayerDeadInPhase(Phase.UIPhaseType phaseType)
    {
      if (!isDone)
      {
        switch (phaseType)
        {
          case Phase.UIPhaseType.Desert: boolsData["sands"] = true; break;
          case Phase.UIPhaseType.Ice: boolsData["ice"] = true; break;
          case Phase.UIPhaseType.Mounatins: boolsData["rock"] = true; break;
          case Phase.UIPhaseType.Sea: boolsData["sea"] = true; break;
          case Phase.UIPhaseType.Tropic: boolsData["tropic"] = true; break;
        }

        BoolEventCheck();
      }
    }

    private void PlayerRunGame()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Last food taken, used by BananasLover to detect consecutive bananas; InitDefaultValues
    /// resets it to None and Save does not write it.
    /// </summary>
    private FoodSettings.FoodTypes _prevFoodType;

    private void PlayerTakeFood(int count, FoodSettings.FoodTypes foodType)
    {
      if (!isDone)
      {
        switch (type)
        {
          // Counts an unbroken run of bananas, either kind: a banana after a banana adds 1, and a
          // banana after any other food sets the count to 1. For example, Banana, Banana_ice,
          // other food, Banana gives counts 1, 2, 2, 1, because non-banana food changes only the
          // previous type.
          case AchievementType.BananasLover:
            if (foodType == FoodSettings.FoodTypes.Banana || foodType == FoodSettings.FoodTypes.Banana_ice)
            {
              if (_prevFoodType == FoodSettings.FoodTypes.Banana || _prevFoodType == FoodSettings.FoodTypes.Banana_ice)
                ChangeCurrentValue(1, true);
              else
                ChangeCurrentValue(1, false);
            }
            _prevFoodType = foodType;
            break;
          // Adds 1 per pickup; the count argument is not used.
          case AchievementType.BonAppetit: 
            ChangeCurrentValue(1, true);
            break;
          case AchievementType.GhostOfStarvationDeath:
            // For example, energy 4 of 100 gives 0.04, which is at or below the 5% threshold and
            // counts.
            float e = Game.player.energy / Game.player.maxEnergy;
            if (e <= 0.05f)
              ChangeCurrentValue(1, true);
            break;
        }
      }
    }

    /// <summary>
    /// All five phase achievements share this handler and event, and each counts completions of its
    /// own phase only.
    /// </summary>
    private void PlayerCompletePhase(Phase.UIPhaseType phaseType)
    {
      if (!isDone)
      {
        switch (type)
        {
          case AchievementType.Albatross:
            if (phaseType == Phase.UIPhaseType.Sea)
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.FasaterCamels: 
            if (phaseType == Phase.UIPhaseType.Desert)
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.TheEnvyOfThePenguins: 
            if (phaseType == Phase.UIPhaseType.Ice)
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.Condor: 
            if (phaseType == Phase.UIPhaseType.Mounatins)
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.PerfectTan: 
            if (phaseType == Phase.UIPhaseType.Tropic)
              ChangeCurrentValue(1, true);
            break;
        }
      }
    }

    /// <summary>
    /// HelicopterPilot counts a completed game only if no non-Gyro vehicle was used since GameStart
    /// cleared the flag; StillItIsRound counts every completion.
    /// </summary>
    private void PlayerCompleteGame()
    {
      if (!isDone)
      {
        if (type == AchievementType.HelicopterPilot)
        {
          if (!boolsData["isUseAnyDifferentVehicle"])
            ChangeCurrentValue(1, true);
        }
        else
          ChangeCurrentValue(1, true);
      }
    }

    private void PlayerChangeScore(int value)
    {
      if (!isDone)
        ChangeCurrentValue(value, true);
    }

    /// <summary>
    /// A fully collected cluster adds 1 and a partial one restarts the streak; for example, 5 of 5
    /// adds 1, while 4 of 5 sets the count to 0.
    /// </summary>
    private void PlayerTakeThoughtCluster(int take, int overal)
    {
      if (!isDone)
      {
        if (take == overal)
          ChangeCurrentValue(1, true);
        else
          ChangeCurrentValue(0, false);
      }
    }

    /// <summary>
    /// SecondWind counts medicine use by item name. Tester marks the item name as a flag, so an
    /// unlisted name adds a new key that must also become true.
    /// </summary>
    private void PlayerUseConsumableItem(string itemName)
    {
      if (!isDone)
      {
        switch (type)
        {
          case AchievementType.SecondWind:
            if (itemName == "MedicineChest" || itemName == "Medicine")
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.Tester:
            boolsData[itemName] = true;
            BoolEventCheck();
            break;
        }
      }
    }

    /// <summary>
    /// Sets a flag only while on Gyro: a Ground stage sets the tropic key and a Sand stage sets
    /// sands. Other stages or vehicles only rerun BoolEventCheck.
    /// </summary>
    private void PlayerRide()
    {
      if (!isDone)
      {
        if (Game.player.vehicleType == Player.VehicleType.Gyro)
        {
          switch (Game.player.stageType)
          {
            case StageType.Ground: boolsData["tropic"] = true; break;
            case StageType.Sand: boolsData["sands"] = true; break;
          }
        }

        BoolEventCheck();
      }
    }

    private void PlayerTakeRank()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Adds 1 for each mission completed while the mission manager reports all missions complete;
    /// the mission argument is not used.
    /// </summary>
    private void PlayerCompleteMission(MissionGroup.Mission mission)
    {
      if (!isDone && GameManager.missionManager.IsCompleteAllMissions())
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Ground obstacles count for StraightAhead and TheNewRoad; TheNewRoad also counts flying
    /// obstacles below, so both kinds add to its one count.
    /// </summary>
    private void PlayerDestroyGroundObstacle()
    {
      if (!isDone)
      {
        if (type == AchievementType.StraightAhead)
          ChangeCurrentValue(1, true);
        else if (type == AchievementType.TheNewRoad)
          ChangeCurrentValue(1, true);
      }
    }

    private void PlayerDestroyFlyObstacle()
    {
      if (!isDone)
      {
        if (type == AchievementType.Feathers)
          ChangeCurrentValue(1, true);
        else if (type == AchievementType.TheNewRoad)
          ChangeCurrentValue(1, true);
      }
    }

    private void PlayerTakePepper()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    private void PlayerUseVerticalAccelerator()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Adds the distance moved only while the player is in the matching vehicle; for example, 2.5
    /// units on Hover adds 2.5 to Hovercrafter.
    /// </summary>
    private void PlayerChangeTravelDistance(float deltaDistance)
    {
      if (!isDone)
      {
        switch (type)
        {
          case AchievementType.Hovercrafter:
            if (Game.player.vehicleType == Player.VehicleType.Hover)
              ChangeCurrentValue(deltaDistance, true);
            break;
          case AchievementType.PilotCoursesCompleted:
            if (Game.player.vehicleType == Player.VehicleType.Airplane)
              ChangeCurrentValue(deltaDistance, true);
            break;
          case AchievementType.ChampionshipOrnithopterer:
            if (Game.player.vehicleType == Player.VehicleType.Orni)
              ChangeCurrentValue(deltaDistance, true);
            break;
        }
      }
    }

    private void PlayerReturnControl()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    private void PlayerGoingToStratosphere()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Rationalizer counts each purchase and Thinker adds the cost. Innovator and Inventor add 1
    /// per purchase made while their required vehicles are fully upgraded, so purchases after full
    /// upgrade keep counting.
    /// </summary>
    private void PlayerBuyUpgrade(int cost)
    {
      if (!isDone)
      {
        switch (type)
        {
          case AchievementType.Rationalizer:
            ChangeCurrentValue(1, true);
            break;
          case AchievementType.Innovator:
            if (GameManager.gadgetryStorage.gyro.IsFullUpgrade())
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.Inventor:
            if (GameManager.gadgetryStorage.gyro.IsFullUpgrade() && GameManager.gadgetryStorage.plane.IsFullUpgrade() && GameManager.gadgetryStorage.orni.IsFullUpgrade() && GameManager.gadgetryStorage.hover.IsFullUpgrade())
              ChangeCurrentValue(1, true);
            break;
          case AchievementType.Thinker:
            ChangeCurrentValue(cost, true);
            break;
        }
      }
    }

    private void PlayerJumpAtPogo()
    {
      if (!isDone)
        ChangeCurrentValue(1, true);
    }

    /// <summary>
    /// Adds the reported score to the count, which GameStart resets to 0 each game when isOneGame
    /// is set.
    /// </summary>
    private void PlayerGetOverallScores(int value)
    {
      if (!isDone)
        ChangeCurrentValue(value, true);
    }

    /// <summary>
    /// Every type listens for GameOver, and the switch adds the type's own handlers. Each handler
    /// added here must be removed by the matching case in UnSubscribleToEvents, so any change needs
    /// the same change there. Calling this twice attaches duplicate handlers, and each event then
    /// counts twice.
    /// </summary>
    public void SubscibleToEvents()
    {
      Game.GameOver += GameOver;
      switch (type)
      {
        case AchievementType.Universal:
          Game.PlayerChangeVehicle += PlayerChangeVehicle;
          break;
        case AchievementType.Curious:
          Game.PlayerOpenMenu += PlayerOpenMenu;
          break;
        case AchievementType.ShortOfLuck:
          Game.PlayerDeadInPhase += PlayerDeadInPhase;
          break;
        case AchievementType.Persistent:
          Game.PlayerRunGame += PlayerRunGame;
          break;
        case AchievementType.BananasLover:
          Game.GameStart += GameStart;
          Game.PlayerTakeFood += PlayerTakeFood;
          break;
        case AchievementType.Albatross:
          Game.PlayerCompletePhase += PlayerCompletePhase;
          break;
        case AchievementType.FasaterCamels:
          Game.PlayerCompletePhase += PlayerCompletePhase;
          break;
        case AchievementType.TheEnvyOfThePenguins:
          Game.PlayerCompletePhase += PlayerCompletePhase;
          break;
        case AchievementType.Condor:
          Game.PlayerCompletePhase += PlayerCompletePhase;
          break;
        case AchievementType.PerfectTan:
          Game.PlayerCompletePhase += PlayerCompletePhase;
          break;
        case AchievementType.StillItIsRound:
          Game.PlayerCompleteGame += PlayerCompleteGame;
          break;
        case AchievementType.InveterateGamer:
          Game.GameStart += GameStart;
          Game.PlayerGetOverallScores += PlayerGetOverallScores;
          break;
        case AchievementType.GrabInMidFlight:
          Game.GameStart += GameStart;
          Game.PlayerTakeThoughtCluster += PlayerTakeThoughtCluster;
          break;
        case AchievementType.Tester:
          Game.PlayerUseConsumableItem += PlayerUseConsumableItem;
          break;
        case AchievementType.Bicyclist:
          Game.PlayerRide += PlayerRide;
          break;
        case AchievementType.HighSelf_Appraisal:
          Game.PlayerTakeRank += PlayerTakeRank;
          break;
        case AchievementType.Tireless:
          Game.PlayerCompleteMission += PlayerCompleteMission;
          break;
        case AchievementType.PilotCoursesCompleted:
          Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
          break;
        case AchievementType.ChampionshipOrnithopterer:
          Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
          break;
        case AchievementType.FuriousJumper:
          Game.GameStart += GameStart;
          Game.PlayerJumpAtPogo += PlayerJumpAtPogo;
          break;
        case AchievementType.Thinker:
          Game.PlayerBuyUpgrade += PlayerBuyUpgrade;
          break;
        case AchievementType.BonAppetit:
          Game.GameStart += GameStart;
          Game.PlayerTakeFood += PlayerTakeFood;
          break;
        case AchievementType.StraightAhead:
          Game.GameStart += GameStart;
          Game.PlayerDestroyGroundObstacle += PlayerDestroyGroundObstacle;
          break;
        case AchievementType.GhostOfStarvationDeath:
          Game.PlayerTakeFood += PlayerTakeFood;
          break;
        case AchievementType.SpicyLover:
          Game.GameStart += GameStart;
          Game.PlayerTakePepper += PlayerTakePepper;
          break;
        case AchievementType.TurnUpTheHeat:
          Game.GameStart += GameStart;
          Game.PlayerUseVerticalAccelerator += PlayerUseVerticalAccelerator;
          break;
        // HelicopterPilot needs three events: GameStart clears its flag, vehicle changes set it,
        // and game completion checks it.
        case AchievementType.HelicopterPilot:
          Game.GameStart += GameStart;
          Game.PlayerChangeVehicle += PlayerChangeVehicle;
          Game.PlayerCompleteGame += PlayerCompleteGame;
          break;
        case AchievementType.Hovercrafter:
          Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
          break;
        case AchievementType.KeepSteeringWheel:
          Game.PlayerReturnControl += PlayerReturnControl;
          break;
        // Both obstacle events feed TheNewRoad, so either kind advances it.
        case AchievementType.TheNewRoad:
          Game.PlayerDestroyGroundObstacle += PlayerDestroyGroundObstacle;
          Game.PlayerDestroyFlyObstacle += PlayerDestroyFlyObstacle;
          break;
        case AchievementType.HighFlyingBird:
          Game.PlayerGoingToStratosphere += PlayerGoingToStratosphere;
          break;
        case AchievementType.Feathers:
          Game.PlayerDestroyFlyObstacle += PlayerDestroyFlyObstacle;
          break;
        case AchievementType.Rationalizer:
          Game.PlayerBuyUpgrade += PlayerBuyUpgrade;
          break;
        case AchievementType.Innovator:
          Game.PlayerBuyUpgrade += PlayerBuyUpgrade;
          break;
        case AchievementType.Inventor:
          Game.PlayerBuyUpgrade += PlayerBuyUpgrade;
          break;
        case AchievementType.Insulator:
          Game.PlayerThunderAbsorption += PlayerThunderAbsorption;
          break;
        case AchievementType.SubZero:
          Game.PlayerIsFrosenAndTakeFrosenFruit += PlayerIsFrosenAndTakeFrosenFruit;
          break;
        case AchievementType.SecondWind:
          Game.PlayerUseConsumableItem += PlayerUseConsumableItem;
          break;
      }
    }

    /// <summary>
    /// Mirrors SubscibleToEvents case for case. Removing a handler that is not attached leaves the
    /// event unchanged, so this can run again for achievements that detached on completion.
    /// </summary>
    public void UnSubscribleToEvents()
    {
      Game.GameOver -= GameOver;
      switch (type)
      {
        case AchievementType.Universal:
          Game.PlayerChangeVehicle -= PlayerChangeVehicle;
          break;
        case AchievementType.Curious:
          Game.PlayerOpenMenu -= PlayerOpenMenu;
          break;
        case AchievementType.ShortOfLuck:
          Game.PlayerDeadInPhase -= PlayerDeadInPhase;
          break;
        case AchievementType.Persistent:
          Game.PlayerRunGame -= PlayerRunGame;
          break;
        case AchievementType.BananasLover:
          Game.GameStart -= GameStart;
          Game.PlayerTakeFood -= PlayerTakeFood;
          break;
        case AchievementType.Albatross:
          Game.PlayerCompletePhase -= PlayerCompletePhase;
          break;
        case AchievementType.FasaterCamels:
          Game.PlayerCompletePhase -= PlayerCompletePhase;
          break;
        case AchievementType.TheEnvyOfThePenguins:
          Game.PlayerCompletePhase -= PlayerCompletePhase;
          break;
        case AchievementType.Condor:
          Game.PlayerCompletePhase -= PlayerCompletePhase;
          break;
        case AchievementType.PerfectTan:
          Game.PlayerCompletePhase -= PlayerCompletePhase;
          break;
        case AchievementType.StillItIsRound:
          Game.PlayerCompleteGame -= PlayerCompleteGame;
          break;
        case AchievementType.InveterateGamer:
          Game.GameStart -= GameStart;
          Game.PlayerGetOverallScores -= PlayerGetOverallScores;
          break;
        case AchievementType.GrabInMidFlight:
          Game.GameStart -= GameStart;
          Game.PlayerTakeThoughtCluster -= PlayerTakeThoughtCluster;
          break;
        case AchievementType.Tester:
          Game.PlayerUseConsumableItem -= PlayerUseConsumableItem;
          break;
        case AchievementType.Bicyclist:
          Game.PlayerRide -= PlayerRide;
          break;
        case AchievementType.HighSelf_Appraisal:
          Game.PlayerTakeRank -= PlayerTakeRank;
          break;
        case AchievementType.Tireless:
          Game.PlayerCompleteMission -= PlayerCompleteMission;
          break;
        case AchievementType.PilotCoursesCompleted:
          Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
          break;
        case AchievementType.ChampionshipOrnithopterer:
          Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
          break;
        case AchievementType.FuriousJumper:
          Game.GameStart -= GameStart;
          Game.PlayerJumpAtPogo -= PlayerJumpAtPogo;
          break;
        case AchievementType.Thinker:
          Game.PlayerBuyUpgrade -= PlayerBuyUpgrade;
          break;
        case AchievementType.BonAppetit:
          Game.GameStart -= GameStart;
          Game.PlayerTakeFood -= PlayerTakeFood;
          break;
        case AchievementType.StraightAhead:
          Game.GameStart -= GameStart;
          Game.PlayerDestroyGroundObstacle -= PlayerDestroyGroundObstacle;
          break;
        case AchievementType.GhostOfStarvationDeath:
          Game.PlayerTakeFood -= PlayerTakeFood;
          break;
        case AchievementType.SpicyLover:
          Game.GameStart -= GameStart;
          Game.PlayerTakePepper -= PlayerTakePepper;
          break;
        case AchievementType.TurnUpTheHeat:
          Game.GameStart -= GameStart;
          Game.PlayerUseVerticalAccelerator -= PlayerUseVerticalAccelerator;
          break;
        case AchievementType.HelicopterPilot:
          Game.GameStart -= GameStart;
          Game.PlayerChangeVehicle -= PlayerChangeVehicle;
          Game.PlayerCompleteGame -= PlayerCompleteGame;
          break;
        case AchievementType.Hovercrafter:
          Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
          break;
        case AchievementType.KeepSteeringWheel:
          Game.PlayerReturnControl -= PlayerReturnControl;
          break;
        case AchievementType.TheNewRoad:
          Game.PlayerDestroyGroundObstacle -= PlayerDestroyGroundObstacle;
          Game.PlayerDestroyFlyObstacle -= PlayerDestroyFlyObstacle;
          break;
        case AchievementType.HighFlyingBird:
          Game.PlayerGoingToStratosphere -= PlayerGoingToStratosphere;
          break;
        case AchievementType.Feathers:
          Game.PlayerDestroyFlyObstacle -= PlayerDestroyFlyObstacle;
          break;
        case AchievementType.Rationalizer:
          Game.PlayerBuyUpgrade -= PlayerBuyUpgrade;
          break;
        case AchievementType.Innovator:
          Game.PlayerBuyUpgrade -= PlayerBuyUpgrade;
          break;
        case AchievementType.Inventor:
          Game.PlayerBuyUpgrade -= PlayerBuyUpgrade;
          break;
        case AchievementType.Insulator:
          Game.PlayerThunderAbsorption -= PlayerThunderAbsorption;
          break;
        case AchievementType.SubZero:
          Game.PlayerIsFrosenAndTakeFrosenFruit -= PlayerIsFrosenAndTakeFrosenFruit;
          break;
        case AchievementType.SecondWind:
          Game.PlayerUseConsumableItem -= PlayerUseConsumableItem;
          break;
      }
    }

    /// <summary>
    /// Resets runtime state and rebuilds the flag set for flag-style types; every other type ends
    /// with boolsData null. The listed keys must match those the handlers set, and Load later
    /// replaces them with saved flags when the file has them.
    /// </summary>
    public void InitDefaultValues()
    {
      isDone = false;
      currentCount = 0;
      boolsData = null;
      _prevFoodType = FoodSettings.FoodTypes.None;

      switch (type)
      {
        case AchievementType.Universal:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("gyro", false);
          boolsData.Add("orni", false);
          boolsData.Add("hover", false);
          boolsData.Add("plane", false);
          boolsData.Add("rocket", false);
          break;
        // Keyed by the menu names that arrive through PlayerOpenMenu.
        case AchievementType.Curious:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("playGame", false);
          boolsData.Add("pausen", false);
          boolsData.Add("gameOver", false);
          boolsData.Add("completeMission", false);
          boolsData.Add("gameOverMission", false);
          boolsData.Add("gadgetry", false);
          boolsData.Add("gadgetryItem", false);
          boolsData.Add("newStory", false);
          boolsData.Add("highScores", false);
          boolsData.Add("profile", false);
          boolsData.Add("credits", false);
          boolsData.Add("guide", false);
          boolsData.Add("shopType", false);
          boolsData.Add("shopConsumable", false);
          boolsData.Add("shopConsumableItemNotification", false);
          boolsData.Add("ideaShop", false);
          boolsData.Add("quitToMainMenu", false);
          break;
        case AchievementType.ShortOfLuck:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("rock", false);
          boolsData.Add("tropic", false);
          boolsData.Add("ice", false);
          boolsData.Add("sea", false);
          boolsData.Add("sands", false);
          break;
        // Keyed by the consumable item names that arrive through PlayerUseConsumableItem.
        case AchievementType.Tester:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("DoublePepper", false);
          boolsData.Add("HalfRocket", false);
          boolsData.Add("Medicine", false);
          boolsData.Add("MedicineChest", false);
          boolsData.Add("LightingConductor", false);
          boolsData.Add("Armor", false);
          boolsData.Add("FlavorEnhancer", false);
          break;
        case AchievementType.Bicyclist:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("sands", false);
          boolsData.Add("tropic", false);
          break;
        case AchievementType.HelicopterPilot:
          boolsData = new Dictionary<string, bool>();
          boolsData.Add("isUseAnyDifferentVehicle", false);
          break;
      }
    }

    /// <summary>
    /// All achievement files live in an Achievements folder under the game's data path.
    /// </summary>
    public static string GetDataPath()
    {
      return string.Format("{0}/Achievements", GameManager.GetDataPath());
    }

    /// <summary>
    /// The file name uses the numeric enum value, so Condor (8) gives AchievementsData8.json.
    /// Inserting or reordering enum members changes which file an achievement reads.
    /// </summary>
    public static string GetFilePath(int achievementId)
    {
      return string.Format("{0}/{1}", GetDataPath(), "AchievementsData" + achievementId.ToString() + ".json");
    }

    /// <summary>
    /// Overlays saved state on the defaults; if no file exists, the InitDefaultValues state stays.
    /// When the saved flags are present, a fresh dictionary replaces the default one, so any
    /// default key missing from the file is dropped.
    /// </summary>
    public void Load()
    {
      if (File.Exists(GetFilePath((int)type)))
      {
        string saveFile = File.ReadAllText(GetFilePath((int)type));
        JsonData dictionary = JsonMapper.ToObject(saveFile);

        isDone = (bool)dictionary["isDone"];
        currentCount = (int)dictionary["currentCount"];

        var dataDict = (IDictionary)dictionary["boolsData"];
        if (dataDict != null)
        {
          boolsData = new Dictionary<string, bool>();
          foreach (string key in dataDict.Keys)
            boolsData[key] = (bool)dictionary["boolsData"][key];
        }
      }
    }

    /// <summary>
    /// Creates the folder on first use, then overwrites the type's file with one JSON object
    /// holding isDone, the count cast to int, and the flags.
    /// </summary>
    public void Save()
    {
      if (!Directory.Exists(GetDataPath()))
        Directory.CreateDirectory(GetDataPath());

      Dictionary<string, object> dict = new Dictionary<string, object>();

      dict.Add("isDone", isDone);
      dict.Add("currentCount", (int)currentCount);
      dict.Add("boolsData", boolsData);

      var json = LitJson.JsonMapper.ToJson(dict);
      File.WriteAllText(GetFilePath((int)type), json);
    }

    /// <summary>
    /// Order matters: defaults come first so Load starts from a fresh flag set and food type, then
    /// the saved file is applied, and only achievements not yet done subscribe.
    /// </summary>
    public void Activate()
    {
      InitDefaultValues();
      Load();

      if (!isDone)
        SubscibleToEvents();
    }

    /// <summary>
    /// Detaches the handlers without saving; progress on disk stays as last written.
    /// </summary>
    public void Disactivate()
    {
      UnSubscribleToEvents();
    }

    /// <summary>
    /// The numeric values name the save files, so members keep their positions. Rationalizer is set
    /// to 36 explicitly, which gives Rationalizer, Innovator and Inventor the numbers 36, 37 and
    /// 38.
    /// </summary>
    public enum AchievementType
    {
      Universal,
      Curious,
      ShortOfLuck,
      Persistent,
      BananasLover,
      Albatross,
      FasaterCamels,
      TheEnvyOfThePenguins,
      Condor,
      PerfectTan,
      StillItIsRound,
      InveterateGamer,
      GrabInMidFlight,
      SecondWind,
      Tester,
      Bicyclist,
      HighSelf_Appraisal,
      Tireless,
      PilotCoursesCompleted,
      ChampionshipOrnithopterer,
      FuriousJumper,
      Thinker,
      BonAppetit,
      StraightAhead,
      GhostOfStarvationDeath,
      SpicyLover,
      TurnUpTheHeat,
      HelicopterPilot,
      Hovercrafter,
      Insulator,
      SubZero,
      KeepSteeringWheel,
      TheNewRoad,
      HighFlyingBird,
      Feathers,
      Rationalizer = 36,
      Innovator,
      Inventor,
    }
  }
}
