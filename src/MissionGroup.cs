/*
 * Tracks progress for an ordered list of game missions, with only the mission at
 * currentMissionIndex ever counted. Activate attaches handlers to static Game events chosen by
 * that mission's type, and Disactivate detaches them. Those handlers, plus UpdateMission for the
 * timed mission, feed ChangeCurrentValue, which either adds to or overwrites the mission's count
 * and raises Game.TriggerPlayerCompleteMission once the target is reached. GameStart and GameOver
 * bracket each run: they reset per-run counts, and GameOver moves on to the next mission when the
 * target was met. The whole group's progress is written to and read back from a JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Stone;
using UnityEngine;


[Info("Группы миссий (внутренний ачивмент)", "Список групп миссий")]
public class MissionGroup: ScriptableObject {
  [Serializable]
  public sealed class Mission {
    public enum MissionType{
      EasyDistance,
      FlyMechanic,
      CollectThought,
      FlyObstacle,
      GroundObstacle,
      ComboObstacle,
      LightTravel,
      RocketFly,
      DontTouchGround,
      AssemblyRocket,
      CollectScoreByGame,
    }

    [Info("Тип", "Тип миссии")]
    public MissionType type;

    [Info("Id миссии в групе", "")]
    public int id;

    [Info("Количество элементов", "Количество элементов необходимое для выполнения миссии")]
    public float needCount;
    /// <summary>
    /// A float because distance and seconds are added in fractional steps.
    /// </summary>
    public float currentCount;

    [Info("Количество звезд", "Количество звёзд получаемое за выполнение миссии")]
    public int starsCount;

    [Info("Иконка", "Имя спрайта иконки миссии")]
    public string pictureSpriteName;

    /// <summary>
    /// Set by ChangeCurrentValue or UpdateMission when the target is reached, and again by
    /// SetCurrentMissionDone; while it is true, ChangeCurrentValue leaves the count unchanged.
    /// </summary>
    public bool isDone;

    /// <summary>
    /// currentCount is truncated to int for saving, so 12.7 is stored as 12.
    /// </summary>
    public Dictionary<string, object> GetSaveData() {
        var data = new Dictionary<string, object>();
        data.Add("currentCount", (int)currentCount);
        data.Add("isDone", isDone);
        return data;
    }

    /// <summary>
    /// Takes an int count, matching the truncated value that GetSaveData writes.
    /// </summary>
    public void Load(int fCurrentCount, bool fIsDone) {
        currentCount = fCurrentCount;
        isDone = fIsDone;
    }
  }

  /// <summary>
  /// True between GameStart and GameOver; UpdateMission only adds time while it is set.
  /// </summary>
  public bool isPlayGame;

  /// <summary>
  /// Set and cleared by the rocket events, and cleared again at GameOver; RocketFly distance counts
  /// only while it is true.
  /// </summary>
  private bool _isRocketFly;
  /// <summary>
  /// True after a PlayerRide event and false after PlayerFly; the obstacle and DontTouchGround
  /// rules branch on it.
  /// </summary>
  private bool _playerIsRide;
  /// <summary>
  /// Energy as a fraction of the maximum, last seen either at GameStart or in PlayerChangeEnergy;
  /// LightTravel distance counts only while it is at or below 0.5.
  /// </summary>
  private float _previousPlayerEnergy;

  /// <summary>
  /// Played in array order; currentMissionIndex walks through it and may end up one past the last
  /// element.
  /// </summary>
  [Info("Группа миссий", "группа миссий в порядке в котором они подсовываются игроку")]
  public Mission[] missions;

  public bool isActive;
  /// <summary>
  /// Advanced only by SetCurrentMissionDone; once it equals missions.Length, GetCurrentMission
  /// returns null and every handler does nothing.
  /// </summary>
  public int currentMissionIndex;

  public bool isPrimary;
  public int groupIndex;

  private void SetIsRide(bool isRide) {
      _playerIsRide = isRide;
  }

  /// <summary>
  /// For example, 30 energy out of a maximum of 60 gives 0.5.
  /// </summary>
  private float GetPlayerPercentEnergy() {
      return Game.player.energy / Game.player.param.maxEnergy;
  }

  /// <summary>
  /// Clears the ride and rocket flags, then zeroes the count for the per-run mission types; a
  /// mission that is already done keeps its count because ChangeCurrentValue returns early.
  /// </summary>
  private void InitDefaultValues() {
      SetIsRide(false);
      _isRocketFly = false;
      var mission = GetCurrentMission();
      if (mission == null) {
          return;
      }
      // EasyDistance, FlyObstacle, ComboObstacle and RocketFly are not listed here, so their
      // counts are not reset.
      switch (mission.type) {
          case Mission.MissionType.DontTouchGround:
          case Mission.MissionType.CollectScoreByGame:
          case Mission.MissionType.CollectThought:
          case Mission.MissionType.LightTravel:
          case Mission.MissionType.GroundObstacle:
          case Mission.MissionType.AssemblyRocket:
          case Mission.MissionType.FlyMechanic:
              ChangeCurrentValue(0, false);
              break;
      }
  }

  /// <summary>
  /// Each call adds the handlers again, so calling it twice without Disactivate in between makes
  /// each event count twice.
  /// </summary>
  public void Activate() {
      isPlayGame = false;
      isActive = true;
      SubscribeToEvent();
      InitDefaultValues();
  }

  /// <summary>
  /// Detaches the handlers chosen by the current mission's type, so it should run before
  /// currentMissionIndex changes; otherwise it removes the next mission's handlers instead.
  /// </summary>
  public void Disactivate() {
      isActive = false;
      UnSubscribeToEvent();
  }

  /// <summary>
  /// Records the starting energy fraction so that LightTravel distance has a baseline before the
  /// first energy event.
  /// </summary>
  public void GameStart() {
      isPlayGame = true;
      _previousPlayerEnergy = GetPlayerPercentEnergy();
      InitDefaultValues();
  }

  /// <summary>
  /// Meeting the target moves to the next mission, but handlers stay subscribed for the old type;
  /// that changes only through a new Disactivate and Activate pair.
  /// </summary>
  public void GameOver() {
      isPlayGame = false;
      var mission = GetCurrentMission();
      // Compares the counts directly instead of checking isDone, so it also advances when the
      // target was reached in UpdateMission.
      if (mission != null && mission.currentCount >= mission.needCount) {
          SetCurrentMissionDone();
      } else if (mission != null) {
          //если проиграл, то данные игрока обнуляем
          switch (mission.type) {
              // A lost run zeroes these types only; FlyMechanic is zeroed at the next GameStart
              // instead, and the other types keep their progress.
              case Mission.MissionType.DontTouchGround:
              case Mission.MissionType.CollectScoreByGame:
              case Mission.MissionType.CollectThought:
              case Mission.MissionType.LightTravel:
              case Mission.MissionType.GroundObstacle:
              case Mission.MissionType.AssemblyRocket:
                ChangeCurrentValue(0, false);
                  break;
          }
      }

      // Cleared so that a rocket flag left over from this run cannot carry into the next one.
      _isRocketFly = false;
  }

  /// <summary>
  /// Only DontTouchGround is driven by time, and its count is in seconds spent not riding.
  /// </summary>
  public void UpdateMission(float deltaTime) {
      //проверяем текущую миссию на наличие таймерной
      if (isPlayGame) {
          var mission = GetCurrentMission();
          if ((mission != null) && !mission.isDone) {
              switch (mission.type) {
                  case Mission.MissionType.DontTouchGround:
                      if (!mission.isDone) {
                          if (!_playerIsRide) {
                              // For example, with needCount 10 and frames of 0.5 seconds, twenty
                              // airborne frames complete the mission, and a PlayerRide in between
                              // sets the count back to zero.
                              mission.currentCount += deltaTime;
                              if (mission.currentCount >= mission.needCount) {
                                  mission.isDone = true;
                                  Game.TriggerPlayerCompleteMission(mission);
                              }
                          }
                      }
                      break;
              }
          }
      }
  }

  /// <summary>
  /// Each type subscribes only to the events its rules use; FlyObstacle and GroundObstacle need the
  /// fly and ride events so that _playerIsRide stays current.
  /// </summary>
  public void SubscribeToEvent() {
      var mission = GetCurrentMission();

      if (mission == null) {
          return;
      }

      switch (mission.type) {
          case Mission.MissionType.CollectThought:
              Game.PlayerChangeThought += PlayerTakeThought;
              break;
          case Mission.MissionType.ComboObstacle:
              Game.PlayerFlyObstacleCollision += PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision += PlayerGroundObstacleCollision;
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.EasyDistance:
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.FlyMechanic:
              Game.PlayerRepairVehicle += PlayerRepairVehicle;
              break;
          case Mission.MissionType.FlyObstacle:
              Game.PlayerFlyObstacleCollision += PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision += PlayerGroundObstacleCollision;
              Game.PlayerFly += PlayerFly;
              Game.PlayerRide += PlayerRide;
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.GroundObstacle:
              Game.PlayerFlyObstacleCollision += PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision += PlayerGroundObstacleCollision;
              Game.PlayerFly += PlayerFly;
              Game.PlayerRide += PlayerRide;
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.LightTravel:
              Game.PlayerChangeEnergy += PlayerChangeEnergy;
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.CollectScoreByGame:
              Game.PlayerChangeScore += PlayerChangeScore;
              break;
          case Mission.MissionType.RocketFly:
              Game.PlayerTakeRocket += PlayerTakeRocket;
              Game.PlayerLoseRocket += PlayerLoseRocket;
              Game.PlayerChangeTravelDistance += PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.DontTouchGround:
              Game.PlayerFly += PlayerFly;
              Game.PlayerRide += PlayerRide;
              break;
          case Mission.MissionType.AssemblyRocket:
              Game.PlayerAssemblyRocket += PlayerAssemblyRocket;
              break;
      }
  }

  /// <summary>
  /// Mirrors SubscribeToEvent case by case; any type added to one switch has to be added to the
  /// other.
  /// </summary>
  public void UnSubscribeToEvent() {
      var mission = GetCurrentMission();

      if (mission == null) {
          return;
      }

      switch (mission.type) {
          case Mission.MissionType.CollectThought:
              Game.PlayerChangeThought -= PlayerTakeThought;
              break;
          case Mission.MissionType.ComboObstacle:
              Game.PlayerFlyObstacleCollision -= PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision -= PlayerGroundObstacleCollision;
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.EasyDistance:
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.FlyMechanic:
              Game.PlayerRepairVehicle -= PlayerRepairVehicle;
              break;
          case Mission.MissionType.FlyObstacle:
              Game.PlayerFlyObstacleCollision -= PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision -= PlayerGroundObstacleCollision;
              Game.PlayerFly -= PlayerFly;
              Game.PlayerRide -= PlayerRide;
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.GroundObstacle:
              Game.PlayerFlyObstacleCollision -= PlayerFlyObstacleCollision;
              Game.PlayerGroundObstacleCollision -= PlayerGroundObstacleCollision;
              Game.PlayerFly -= PlayerFly;
              Game.PlayerRide -= PlayerRide;
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.LightTravel:
              Game.PlayerChangeEnergy -= PlayerChangeEnergy;
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.CollectScoreByGame:
              Game.PlayerChangeScore -= PlayerChangeScore;
              break;
          case Mission.MissionType.RocketFly:
              Game.PlayerTakeRocket -= PlayerTakeRocket;
              Game.PlayerLoseRocket -= PlayerLoseRocket;
              Game.PlayerChangeTravelDistance -= PlayerChangeTravelDistance;
              break;
          case Mission.MissionType.DontTouchGround:
              Game.PlayerFly -= PlayerFly;
              Game.PlayerRide -= PlayerRide;
              break;
          case Mission.MissionType.AssemblyRocket:
              Game.PlayerAssemblyRocket -= PlayerAssemblyRocket;
              break;
      }
  }

  /// <summary>
  /// With isAdd the value is added to the count, and without it the count is replaced. For example,
  /// needCount 100, current 95 and value 7 give 102, which marks the mission done and raises the
  /// completion event once. Replacing the count with 0 is how failures are handled, but if
  /// needCount is 0 or less, that same reset completes the mission at once.
  /// </summary>
  private void ChangeCurrentValue(float value, bool isAdd) {
      var mission = GetCurrentMission();

      if (mission == null) {
          return;
      }

      // Progress on a finished mission is frozen until SetDefaultValues or Load changes it.
      if (mission.isDone) {
          return;
      }

      if (isAdd) {
        mission.currentCount += value;
      } else {
          mission.currentCount = value;
      }

      // Completing here does not move the index; that only happens in GameOver.
      if (mission.currentCount >= mission.needCount) {
        mission.isDone = true;
        Game.TriggerPlayerCompleteMission(mission);
      }
  }

  private void PlayerRepairVehicle() {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.FlyMechanic:
                  ChangeCurrentValue(1, true);
                  break;
          }
      }
  }

  private void PlayerAssemblyRocket() {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.AssemblyRocket:
                  ChangeCurrentValue(1, true);
                  break;
          }
      }
  }

  /// <summary>
  /// Negative changes, such as spending, are ignored, and only thoughts whose source is
  /// ThoughtObject count toward CollectThought.
  /// </summary>
  private void PlayerTakeThought(Game.ChangeThoughtSource changeThoughtSource, int value) {
      if (value < 0) {
        return;
      }

      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.CollectThought:
                  if (changeThoughtSource == Game.ChangeThoughtSource.ThoughtObject) {
                        ChangeCurrentValue(value, true);
                  }
                  break;
          }
      }
  }

  /// <summary>
  /// Whatever the mission type, taking off marks the player as not riding.
  /// </summary>
  private void PlayerFly() {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.FlyObstacle:
              case Mission.MissionType.GroundObstacle:
              case Mission.MissionType.DontTouchGround:
                  break;
          }
      }
      // This runs even with no current mission, so the ride flag stays accurate.
      SetIsRide(false);
  }

  /// <summary>
  /// For DontTouchGround, landing after being airborne sets the accumulated time back to zero;
  /// repeated ride events while already riding do not reset it again.
  /// </summary>
  private void PlayerRide() {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.FlyObstacle:
              case Mission.MissionType.GroundObstacle:
                  break;
              case Mission.MissionType.DontTouchGround:
                  if (!_playerIsRide) {
                      //проваливаем миссию
                      ChangeCurrentValue(0, false);
                  }
                  break;
          }
      }
      SetIsRide(true);
  }

  /// <summary>
  /// A FlyObstacle mission fails only when the player hits a flying obstacle while airborne, and
  /// ComboObstacle fails on any hit.
  /// </summary>
  private void PlayerFlyObstacleCollision (BaseObstacle flyObstacle) {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.FlyObstacle:
                  if (!_playerIsRide) {
                      //проваливаем миссию
                      ChangeCurrentValue(0, false);
                  }
                  break;
              case Mission.MissionType.ComboObstacle:
                  //проваливаем миссию
                  ChangeCurrentValue(0, false);
                  break;
              case Mission.MissionType.GroundObstacle:
                  break;
          }
      }
  }

  /// <summary>
  /// A GroundObstacle mission fails only when the player hits a ground obstacle while riding, and
  /// ComboObstacle again fails on any hit.
  /// </summary>
  private void PlayerGroundObstacleCollision (BaseObstacle groundObstacle) {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.ComboObstacle:
                  //проваливаем миссию
                  ChangeCurrentValue(0, false);
                  break;
              case Mission.MissionType.FlyObstacle:
                  break;
              case Mission.MissionType.GroundObstacle:
                  if (_playerIsRide) {
                    //проваливаем миссию
                    ChangeCurrentValue(0, false);
                  }
                  break;
          }
      }
  }

  /// <summary>
  /// LightTravel resets when energy falls from above half to half or below, such as 0.6 to 0.4, and
  /// on every report above half, such as 0.4 to 0.55. Distance then counts only while the energy
  /// stays at or below half.
  /// </summary>
  private void PlayerChangeEnergy(float energyPercent) {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.LightTravel:
                if (energyPercent <= 0.5f && _previousPlayerEnergy > 0.5f) {
                    //энергия истратилась
                  ChangeCurrentValue(0, false);
                }
                else if (energyPercent > 0.5f) {
                    //энергию поднял
                  ChangeCurrentValue(0, false);
                }
                  break;
          }
      }
      // Stored after the check, so the next call and PlayerChangeTravelDistance both see this
      // value.
      _previousPlayerEnergy = energyPercent;
  }

  private void PlayerTakeRocket() {
      _isRocketFly = true;
  }

  private void PlayerLoseRocket() {
      _isRocketFly = false;
  }

  private void PlayerChangeScore(int value) {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.CollectScoreByGame:
                  ChangeCurrentValue(value, true);
                  break;
          }
      }
  }

  /// <summary>
  /// Adds the distance only when the type's condition holds: always for EasyDistance and
  /// ComboObstacle, while airborne for FlyObstacle, while riding for GroundObstacle, while carrying
  /// a rocket for RocketFly, and at low energy for LightTravel.
  /// </summary>
  private void PlayerChangeTravelDistance(float volume) {
      var mission = GetCurrentMission();
      if ((mission != null) && !mission.isDone) {
          switch (mission.type) {
              case Mission.MissionType.EasyDistance:
                  ChangeCurrentValue(volume, true);
                  break;
              case Mission.MissionType.LightTravel:
                  if (_previousPlayerEnergy <= 0.5f) {
                      ChangeCurrentValue(volume, true);
                  }
                  break;
              case Mission.MissionType.ComboObstacle:
                  ChangeCurrentValue(volume, true);
                  break;
              case Mission.MissionType.FlyObstacle:
                  if (!_playerIsRide) {
                    ChangeCurrentValue(volume, true);
                  }
                  break;
              case Mission.MissionType.GroundObstacle:
                  if (_playerIsRide) {
                    ChangeCurrentValue(volume, true);
                  }
                  break;
              case Mission.MissionType.RocketFly:
                  if (_isRocketFly) {
                    ChangeCurrentValue(volume, true);
                  }
                  break;
          }
      }
  }

  /// <summary>
  /// Indexes missions directly, so currentMissionIndex must still be inside the array.
  /// </summary>
  public bool IsComplitCurrentMission() {
      return missions[currentMissionIndex].isDone;
  }

  /// <summary>
  /// Looks only at the last mission, which is enough because SetCurrentMissionDone finishes
  /// missions in order.
  /// </summary>
  public bool IsCompleteAllMissions() {
      return missions[missions.Length - 1].isDone;
  }

  /// <summary>
  /// For example, with three missions, finishing the third sets the index to 3, and this returns
  /// null.
  /// </summary>
  public Mission GetCurrentMission() {
      if (currentMissionIndex >= missions.Length) {
        return null;
      }

      return missions[currentMissionIndex];
  }

  /// <summary>
  /// Zeroes all progress and marks the group inactive, but leaves event subscriptions and
  /// isPlayGame as they are.
  /// </summary>
  public void SetDefaultValues(int index, bool fIsPrimary) {
      isActive = false;
      currentMissionIndex = 0;
      isPrimary = fIsPrimary;
      groupIndex = index;

      foreach (var mission in missions) {
          mission.isDone = false;
          mission.currentCount = 0;
      }
  }

  /// <summary>
  /// Marks the mission done even if its count is short, then moves the index forward; after the
  /// last mission, the index equals missions.Length.
  /// </summary>
  public void SetCurrentMissionDone() {
      missions[currentMissionIndex].isDone = true;
      currentMissionIndex += 1;
  }

  /// <summary>
  /// Writes a JSON object with isActive, currentMissionIndex, and a missionsData array holding one
  /// entry for each mission, in array order.
  /// </summary>
  public void SaveDataToFile(string filePath) {
        var data = new Dictionary<string, object>();
        data.Add("isActive", isActive);
        data.Add("currentMissionIndex", currentMissionIndex);

        var missionsData = new Dictionary<string, object>[missions.Length];
        for (int i = 0; i < missions.Length; i++) {
            var mission = missions[i];
            missionsData[i] = mission.GetSaveData();
        }

        data.Add("missionsData", missionsData);

        string saveData = JsonMapper.ToJson(data);
        File.WriteAllText(filePath, saveData);
  }

  /// <summary>
  /// The file needs the layout that SaveDataToFile writes; the LitJson casts fail if a key is
  /// missing or has another type.
  /// </summary>
  public void LoadDataFromFile(string filePath) {
        string saveData = File.ReadAllText(filePath);

        var data = JsonMapper.ToObject(saveData);
        isActive = (bool)data["isActive"];
        // Only the flags are restored here; no handlers are attached, even if isActive is true.
        currentMissionIndex = (int)data["currentMissionIndex"];

        // Iterates over the saved entries, so missions must have at least as many elements; any
        // extra missions keep their current values.
        for (int i = 0; i < data["missionsData"].Count; i++) {
            missions[i].Load((int)data["missionsData"][i]["currentCount"], (bool)data["missionsData"][i]["isDone"]);
        }
  }
}
