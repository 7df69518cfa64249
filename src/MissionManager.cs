/*
 * Runs the mission groups across games. Activate gives each group its defaults, loads its saved
 * file if there is one, sets the star totals and subscribes to game start and game over.
 * StartMissionManager takes up to activeGroupsCount groups that still have a current mission as
 * the run's groups and records each one's current mission. Game start, game over and each frame's
 * Update are passed on to those groups, and game over also saves and raises rank events. Comparing
 * the recorded start missions with the current ones gives the completed, unfinished and new
 * mission lists, and StopMissionManager deactivates the run's groups and saves.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MissionManager : BaseGameLogicManager
{
	public MissionGroup[] missionGroups;
	// How many unfinished groups offer their current mission at the same time.
	public int activeGroupsCount = 3;
	public RankHelper rankHelper;

	private List<MissionGroup> _runGroups = new List<MissionGroup>();
	private List<MissionGroup.Mission> _startMissions = new List<MissionGroup.Mission>();

	public static string GetDataPath() {
		return string.Format("{0}/{1}", GameManager.GetDataPath(), "Missions");
	}

	public static string GetFilePath(int groupIndex) {
		return string.Format("{0}/MissionGroup{1}.json", GetDataPath(), groupIndex);
	}

	public override void Activate() {
		for (int i = 0; i < missionGroups.Length; i++) {
			// SetDefaultValues gets true for the first activeGroupsCount indexes; values from an
			// existing file are loaded afterwards, on top of these defaults.
			missionGroups[i].SetDefaultValues(i, i < activeGroupsCount);
			if (File.Exists(GetFilePath(i))) {
				missionGroups[i].LoadDataFromFile(GetFilePath(i));
			}
		}
		// Passing true sets both the current and the previous star total, so a fresh start shows
		// no rank change.
		rankHelper.SetStars(CountStars(), true);
		Game.GameStart += GameStart;
		Game.GameOver += GameOver;
	}

	private void Save() {
		if (!Directory.Exists(GetDataPath())) {
			Directory.CreateDirectory(GetDataPath());
		}
		for (int i = 0; i < missionGroups.Length; i++) {
			missionGroups[i].SaveDataToFile(GetFilePath(i));
		}
	}

	// Stars of the missions a game over has passed; a mission done in a run counts once the run ends.
	private int CountStars() {
		int stars = 0;
		foreach (MissionGroup group in missionGroups) {
			// Only missions before currentMissionIndex count; the bound on missions.Length stops
			// an index past the end from reading outside the array.
			for (int i = 0; i < group.currentMissionIndex && i < group.missions.Length; i++) {
				if (group.missions[i].isDone) {
					stars += group.missions[i].starsCount;
				}
			}
		}
		return stars;
	}

	private List<MissionGroup> GetCurrentGroups() {
		List<MissionGroup> groups = new List<MissionGroup>();
		foreach (MissionGroup group in missionGroups) {
			// Groups are taken in array order, skipping any with no current mission, until
			// activeGroupsCount have been found.
			if (groups.Count < activeGroupsCount && group.GetCurrentMission() != null) {
				groups.Add(group);
			}
		}
		return groups;
	}

	public void StartMissionManager() {
		_runGroups = GetCurrentGroups();
		// Holds each run group's mission as it was at the start, so after game over the lists
		// below can tell which missions were passed.
		_startMissions.Clear();
		foreach (MissionGroup group in _runGroups) {
			_startMissions.Add(group.GetCurrentMission());
			group.Activate();
		}
		rankHelper.SetStars(CountStars(), true);
	}

	public void StopMissionManager() {
		// With no run groups there is nothing to deactivate or save, and a second call after Clear
		// returns here.
		if (_runGroups.Count == 0) {
			return;
		}
		foreach (MissionGroup group in _runGroups) {
			group.Disactivate();
		}
		_runGroups.Clear();
		Save();
	}

	private void GameStart() {
		foreach (MissionGroup group in _runGroups) {
			group.GameStart();
		}
	}

	private void GameOver() {
		// The rank before this game's stars are counted.
		int oldRank = rankHelper.GetCurrentRank().index;
		// Handlers follow the current mission's type, so they are removed before GameOver moves the index.
		foreach (MissionGroup group in _runGroups) {
			group.UnSubscribeToEvent();
			group.GameOver();
		}
		Save();
		// False leaves the previous total as it was at the start, so the star display can still
		// show where the run began.
		rankHelper.SetStars(CountStars(), false);
		// One event per rank gained; for example, going from rank 1 to rank 3 fires it twice.
		for (int i = oldRank; i < rankHelper.GetCurrentRank().index; i++) {
			Game.TriggerPlayerTakeRank();
		}
	}

	void Update() {
		foreach (MissionGroup group in _runGroups) {
			group.UpdateMission(Time.deltaTime);
		}
	}

	/// <summary>
	/// Callers get null rather than an empty array when nothing matches; GetCurrentMissions still
	/// returns an empty array.
	/// </summary>
	private static MissionGroup.Mission[] ToArrayOrNull(List<MissionGroup.Mission> list) {
		return list.Count > 0 ? list.ToArray() : null;
	}

	public MissionGroup.Mission[] GetCurrentMissions() {
		List<MissionGroup.Mission> list = new List<MissionGroup.Mission>();
		foreach (MissionGroup group in GetCurrentGroups()) {
			list.Add(group.GetCurrentMission());
		}
		return list.ToArray();
	}

	// The missions of the last run that its game over passed.
	public MissionGroup.Mission[] GetComplitMissions() {
		List<MissionGroup.Mission> current = new List<MissionGroup.Mission>(GetCurrentMissions());
		// Done and no longer among the current missions means its group has moved past it.
		return ToArrayOrNull(_startMissions.FindAll(m => m.isDone && !current.Contains(m)));
	}

	public MissionGroup.Mission[] GetUnComplitMissions() {
		List<MissionGroup.Mission> current = new List<MissionGroup.Mission>(GetCurrentMissions());
		// Still current and not done, and already current at the start of the run.
		return ToArrayOrNull(current.FindAll(m => !m.isDone && _startMissions.Contains(m)));
	}

	public MissionGroup.Mission[] GetNewMissions() {
		List<MissionGroup.Mission> current = new List<MissionGroup.Mission>(GetCurrentMissions());
		// Current missions that were not current at the start, which are the ones groups moved on
		// to.
		return ToArrayOrNull(current.FindAll(m => !_startMissions.Contains(m)));
	}

	public bool IsCompleteAllMissions() {
		foreach (MissionGroup group in missionGroups) {
			if (!group.IsCompleteAllMissions()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Null for an index outside the ranks.
	/// </summary>
	public RankHelper.Rank GetRank(int i) {
		return rankHelper.GetRank(i);
	}

	public RankHelper.Rank GetCurrentRank() {
		return rankHelper.GetCurrentRank();
	}

	public int GetCurrentStars() {
		return rankHelper.GetCurrentStars();
	}
}
