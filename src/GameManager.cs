/*
 * Boots the game's persistent manager objects, runs the start, restart and teardown of a Game run,
 * and routes the Escape key and the music and sound switches. Awake reads the mute settings from
 * PlayerPrefs, creates or replaces each logic manager from its prefab and stores it in a static
 * field, initializes the phases and starts preloading them. StartGame builds a fresh Game with a
 * shuffled or fixed phase order, DestroyGame tears the previous one down, and RestartGame chains
 * the two. Escape is ignored until about 0.3 seconds of real time have passed since enabling or
 * since the last handled press.
 */
using UnityEngine;
using System;
using Stone;
using System.Collections.Generic;

[AddComponentMenu("AroundTheWorld/GameManager")]
[ExecuteInEditMode]
public class GameManager : MonoBehaviour
{
	public enum UIScreenType
	{
		ScreenStartGame,
		ScreenPause,
		ScreenPlayGame,
        ScreenMedicine
	}
	
	public static GameManager.UIScreenType currentScreen = UIScreenType.ScreenStartGame;
	
	public Phase[] phases;
	public Difficulty[] difficulties;
	public Phase endPhase;
	public bool notRandom;
	public Difficulty difficulty;
	
	public static MissionManager missionManager;
	public static GadgetryStorage gadgetryStorage;
	public static ScoresManager scoresManager;
	public static UserData userData;
	public static Statistics statistics;
	public static MusicManager musicManager;
	public static TutorialManager tutorialManager;
	public static BoostManager boostManager;
	public static RealMoneyShopManager realMoneyShopManager;
	public static SocialNetworkManager socialNetworkManager;
	public static RateAppManager rateAppManager;
	public static AnalyticsManager analyticsManager;
	public static AchievementManager achievementManager;
	public static GameCenterManager gameCenterManager;
	public static TapJoyManager tapJoyManager;
	
	public static bool isMuteMusic;
	public static bool isMuteSound;
	
	private Game game;
	
	/// <summary>
	/// Private and static: RestartGame sets it to true and only Awake clears it.
	/// </summary>
	private static bool _isRestartGame = false;

	public static bool isRestartGame {
		get {
			return _isRestartGame;
		}
	}

    public static bool isEnableRealShop = true;
	
	public static bool isActiveKidMode = false;
	
	public static bool canPause = true;
	
	public static bool canQuit = true;

	public static bool ManagerControlled;

    private bool _isEnableKeyEscape = false;

    public delegate void OnPressEscapeBtn();
    public static OnPressEscapeBtn onPressEscapeBtn;

    /// <summary>
    /// Escape handling stays locked until _enableKeyEscapeCurrentTime reaches this many seconds;
    /// the fields below carry the timing from frame to frame.
    /// </summary>
    private float _enableKeyEscapeNeedTime = 0.3f;
    private float _enableKeyEscapeCurrentTime = 0.0f;
    private float _mTimeStart;
    private float _mTimeDelta;
    private float _mActual;

    public static void ActivateKidMode() {
		isActiveKidMode = true;
		if (achievementManager != null) {
			achievementManager.Disactivate();
		}
	}
	
	public static void DisactivateKidMode() {
		isActiveKidMode = false;
		if (achievementManager != null) {
			achievementManager.Activate();
		}
	}
	
	public static string GetDataPath() {
		return Application.persistentDataPath;
	}
	
	/// <summary>
	/// Returns null when no prefab is found at prefabPath in Resources. The clone is renamed so
	/// that a later GameObject.Find with the same name locates it.
	/// </summary>
	private static GameObject _addBaseGameLogicManager(string objectName, string prefabPath) {
		GameObject managerObject = null;
		UnityEngine.Object gameObjectOld = Resources.Load(prefabPath);
		if (gameObjectOld) {
			managerObject = GameObject.Instantiate(gameObjectOld) as GameObject;
			managerObject.name = objectName;
		}
		return managerObject;
	}
	
	/// <summary>
	/// An object already in the scene under objectName is reused only when its manager's version is
	/// higher than the prefab's. With an equal or lower version it is destroyed and replaced by a
	/// fresh clone, so scene version 2 against prefab 2 is replaced, while 3 against 2 is kept.
	/// Activate is called either way before the manager is returned.
	/// </summary>
	private static BaseGameLogicManager _setBaseGameLogicManager(string objectName, string prefabPath) {
		GameObject managerObject = GameObject.Find(objectName);
		if (managerObject == null) {
			managerObject = _addBaseGameLogicManager(objectName, prefabPath);
		} else {
			GameObject gameObjectOld = Resources.Load(prefabPath) as GameObject;
			BaseGameLogicManager gameLogicManagerNew = gameObjectOld.GetComponent<BaseGameLogicManager>();
			BaseGameLogicManager gameLogicManagerCur = managerObject.GetComponent<BaseGameLogicManager>();
			if (gameLogicManagerCur.version <= gameLogicManagerNew.version) {
				GameObject.Destroy(managerObject);
				managerObject = _addBaseGameLogicManager(objectName, prefabPath);
			}
		}
		
		BaseGameLogicManager gameLogicManager = managerObject.GetComponent<BaseGameLogicManager>();
		gameLogicManager.Activate();
		return gameLogicManager;
	}

    /// <summary>
    /// Uses unscaled real time, so the lock also counts down while Time.timeScale is 0 on the pause
    /// screen.
    /// </summary>
    private void ResetKeyEscapeState() {
        _mTimeStart = Time.realtimeSinceStartup;
        _mTimeDelta = 0.0f;
        _enableKeyEscapeCurrentTime = 0.0f;
        _isEnableKeyEscape = false;
    }
    
    void OnEnable() {
        ResetKeyEscapeState();
    }

    void Update() {
        if (_isEnableKeyEscape == false) {
            if (_enableKeyEscapeCurrentTime < _enableKeyEscapeNeedTime) {
                float nowTime = Time.realtimeSinceStartup;
                float realTimeDeltaTime = nowTime - _mTimeStart;
                _mActual += Mathf.Max(0f, realTimeDeltaTime);
                // Time is added in whole milliseconds, and the rounding remainder is carried in
                // _mActual: a 16.7 ms frame adds 0.017 and leaves -0.0003 for the next frame.
                _mTimeDelta = 1e-3f * Mathf.Round(_mActual * 1e3f);
                _mActual -= _mTimeDelta;
                _mTimeStart = nowTime;
                _enableKeyEscapeCurrentTime += _mTimeDelta;
            } else {
                _isEnableKeyEscape = true;
            }
            
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.Escape)) {
        
            // Pausing needs a running clock and resuming needs a stopped one, so Escape cannot
            // pause twice or resume an unpaused game; canPause blocks both.
            if (currentScreen == UIScreenType.ScreenPlayGame && Time.timeScale > 0 && canPause == true) {
            
                ResetKeyEscapeState();

                UIManager.topPanel.startGameManager.pauseButton.Paused();
            } else if (currentScreen == UIScreenType.ScreenPause && Time.timeScale == 0 && canPause == true) {
            
                ResetKeyEscapeState();
            
                UIManager.topPanel.startGameManager.gamePlayScreen.pauseScreen.Resume();
            } else if (currentScreen == UIScreenType.ScreenStartGame && canQuit == true) {
            
                Debug.Log("Application.Quit");
                
                ResetKeyEscapeState();

                // A registered onPressEscapeBtn handler takes the place of quitting; without one,
                // only Android ends the analytics session and quits.
                if (onPressEscapeBtn != null) {
                    onPressEscapeBtn();
                } else if (Application.platform == RuntimePlatform.Android) {
                    analyticsManager.EndSessionWithFlurry();
                    Application.Quit();
                }
            }
        }
    }

    public static bool IsFastDevice {
        get {
            return true;
        }
    }

    /// <summary>
    /// Missing PlayerPrefs keys default to 1, so music and sound start unmuted. Each manager is
    /// activated inside _setBaseGameLogicManager as soon as it is created, in the order below.
    /// </summary>
    void Awake() {
        int isMusicOn = PlayerPrefs.GetInt("isMusicOn", 1);
        isMuteMusic = (isMusicOn == 0);
        
        int isSoundOn = PlayerPrefs.GetInt("isSoundOn", 1);
        isMuteSound = (isSoundOn == 0);
        
        gadgetryStorage = _setBaseGameLogicManager("GadgetryStorage", "Prefabs/GameLogic/GadgetryStorage") as GadgetryStorage;
        
        missionManager = _setBaseGameLogicManager("MissionsManager", "Prefabs/GameLogic/MissionsManager") as MissionManager;

        scoresManager = _setBaseGameLogicManager("ScoresManager", "Prefabs/GameLogic/ScoresManager") as ScoresManager;

        statistics = _setBaseGameLogicManager("Statistics", "Prefabs/GameLogic/Statistics") as Statistics;
		
		userData = _setBaseGameLogicManager("UserData", "Prefabs/GameLogic/UserData") as UserData;
		
		tutorialManager = _setBaseGameLogicManager("TutorialManager", "Prefabs/GameLogic/TutorialManager") as TutorialManager;
			
        musicManager = _setBaseGameLogicManager("Main Camera/MusicManager", "Prefabs/MusicManager") as MusicManager;
		
		boostManager = _setBaseGameLogicManager("BoostManager", "Prefabs/GameLogic/BoostManager") as BoostManager;
		
		realMoneyShopManager = _setBaseGameLogicManager("RealMoneyShopManager", "Prefabs/GameLogic/RealMoneyShopManager") as RealMoneyShopManager;
		
		socialNetworkManager = _setBaseGameLogicManager("SocialNetworkManager", "Prefabs/GameLogic/SocialNetworkManager") as SocialNetworkManager;
		
		rateAppManager = _setBaseGameLogicManager("RateAppManager",  "Prefabs/GameLogic/RateAppManager") as RateAppManager;
		
		tapJoyManager = _setBaseGameLogicManager("TapJoyManager",  "Prefabs/GameLogic/TapJoyManager") as TapJoyManager;
		
		analyticsManager = _setBaseGameLogicManager("AnalyticsManager", "Prefabs/GameLogic/AnalyticsManager") as AnalyticsManager;
		gameCenterManager = _setBaseGameLogicManager("GameCenterManager", "Prefabs/GameLogic/GameCenterManager") as GameCenterManager;
		achievementManager = _setBaseGameLogicManager("AchievementManager", "Prefabs/GameLogic/AchievementManager") as AchievementManager;
		
		Game.RandomizeVersion();
		
		MenuBackgroundManager backgroundManager = FindObjectOfType(typeof(MenuBackgroundManager)) as MenuBackgroundManager;

		Player.LoadSoundData("sound_data");

        foreach (Phase phase in phases)
		{
			if (phase != null)
			{
				phase.Initialize();
			}
		}  

        if (endPhase) {
			endPhase.Initialize();
		}

		// IsFastDevice always returns true, so preloading always starts here. The loading
		// indicator goes near the top-left of the viewport, just in front of the far clip plane.
		if (IsFastDevice) {
			PreloadResourcesByFrames(Camera.mainCamera.ViewportToWorldPoint(new Vector3(0.055f, 0.95f, Camera.mainCamera.farClipPlane - 10.0f)));
		}
		
        // backgroundManager is used without a null check, so a MenuBackgroundManager must be in
        // the scene. When it is disabled, CanBeEnabled is set instead of enabling it now.
        backgroundManager.AwakeAfterGameManager();
		if (backgroundManager.enabled) {
			backgroundManager.EnableAfterGameManager();
		} else {
			MenuBackgroundManager.CanBeEnabled = true;
		}
		
		_isRestartGame = false;
    }

	public void OnApplicationPause () {		
		StaticPrefabPoolResource.ClearAndDestroy();
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// The time scale is reset first so that a game started from the pause screen runs. Any
	/// existing Game is destroyed before a new one is built on a fresh GameObject; SetGame comes
	/// last, after the mission manager has started.
	/// </summary>
	public void StartGame()
	{
		Time.timeScale = 1;
		canPause = true;
		
		game = FindObjectOfType(typeof(Game)) as Game;
		if (game) {
			this.DestroyGame();
		}
		
		ManagerControlled = true;
		
		GameObject gameObject = new GameObject();
		this.game = gameObject.AddComponent<Game>();
		
		Phase[] normalPhases = new Phase[this.phases.Length];
		if (!notRandom) {
			RandomizePhases(this.phases, normalPhases);
		} else {
			this.phases.CopyTo(normalPhases, 0);
		}

		this.game.difficulties = difficulties;
		if (difficulty != null) {
			this.game.difficulty = difficulty;
		}
		this.game.NotRandom = notRandom;
		this.game.name = "Game";
		this.game.phases = normalPhases;
		this.game.endPhase = endPhase;
		missionManager.StartMissionManager();
		this.game.SetGame();
	}
	
	private static List<Phase> _phaseCache = new List<Phase>();
	/// <summary>
	/// Draws phases at random without replacement, filling result from index 0, so result must be
	/// at least as long as phases. A draw is repeated while the phase's MinIndex exceeds the
	/// 1-based slot being filled, so a phase with MinIndex 3 can land at result[2] or later. The
	/// static _phaseCache is shared across calls.
	/// </summary>
	internal static void RandomizePhases(Phase[] phases, Phase[] result)
	{
		_phaseCache.Clear();
		_phaseCache.AddRange(phases);
		int currentIndex = 0;
		while (_phaseCache.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, _phaseCache.Count);
            Phase obj = _phaseCache[index];
            while (obj.MinIndex > currentIndex + 1)
			{
				index = UnityEngine.Random.Range(0, _phaseCache.Count);
                obj = _phaseCache[index];
            }
            result[currentIndex++] = obj;
			_phaseCache.RemoveAt(index);
		}
	}
	
	SequentialFrameLoader _sequentialFrameLoader;
	/// <summary>
	/// Replaces any earlier loader. LoadPhases runs as a coroutine of this component, so it stops
	/// if this GameObject is deactivated or destroyed.
	/// </summary>
	public void PreloadResourcesByFrames(Vector3? loadingCubePosition = null) {
		_sequentialFrameLoader = new SequentialFrameLoader();
		_sequentialFrameLoader.Start(loadingCubePosition);
		StartCoroutine(_sequentialFrameLoader.LoadPhases(phases));
	}
	
	/// <summary>
	/// The Game and Player are found by type rather than through the cached field. The Game is
	/// deactivated before its object is destroyed, and Game.player is cleared along with the
	/// player's object; constant game objects are then disabled and unused assets unloaded.
	/// </summary>
	public void DestroyGame()
	{
		missionManager.StopMissionManager();
		
		Game tempGame = FindObjectOfType(typeof(Game)) as Game;
		Player tempPlayer = FindObjectOfType(typeof(Player)) as Player;
		
		if (tempGame) {
			tempGame.Deactivate();
			this.game = null;
			GameObject.Destroy(tempGame.gameObject);
		}
		
		if (tempPlayer) {
			GameObject.Destroy(tempPlayer.gameObject);
			Game.player = null;
		}

		Game.DisableConstantGameObjects();

		Resources.UnloadUnusedAssets();
    }
	
	/// <summary>
	/// The flag is set before teardown, so isRestartGame already reads true while DestroyGame and
	/// StartGame run.
	/// </summary>
	public void RestartGame()
	{
		_isRestartGame = true;
		this.DestroyGame();
		this.StartGame();
		_isRestartGame = true;
	}
	
	/// <summary>
	/// Passing true means music on. Nothing happens if the state is unchanged; otherwise the state
	/// is saved under isMusicOn, every AudioSource tagged Music is stopped when muting, and the
	/// manager's current track is started or stopped.
	/// </summary>
	public void MuteMusic(bool value)
	{
		if (isMuteMusic == !value) {
			return;
		}
	
		isMuteMusic = !value;
		PlayerPrefs.SetInt("isMusicOn", (isMuteMusic ? 0 : 1));
		
		AudioSource[] audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		if (audioSources != null) {
			foreach (AudioSource audioSource in audioSources) {
				if (audioSource.tag == "Music" && isMuteMusic) {
					audioSource.Stop();
				}
			}
		}
		
		if (!isMuteMusic) {
			musicManager.PlayCurrentMusic();
		} else {
			musicManager.StopCurrentMusic();
		}
		
	}
	
	/// <summary>
	/// Follows the same steps as MuteMusic, but for AudioSources tagged Sound, saved under
	/// isSoundOn; it also switches the manager's noise and sets NGUI's sound volume to 100 or 0.
	/// </summary>
	public void MuteSound(bool value)
	{
		if (isMuteSound == !value) {
			return;
		}
	
		isMuteSound = !value;
		PlayerPrefs.SetInt("isSoundOn", (isMuteSound ? 0 : 1));
		
		AudioSource[] audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		if (audioSources != null) {
			foreach (AudioSource audioSource in audioSources) {
				if (audioSource.tag == "Sound" && isMuteSound) {
					audioSource.Stop();
				}
			}
		}
		
		if (!isMuteSound) {
			musicManager.PlayCurrentNoise();
			NGUITools.soundVolume = 100;
		} else {
			musicManager.StopCurrentNoise();
			NGUITools.soundVolume = 0;
		}
	}

	private static bool IsRockLevel() {
		if (Game.player.stageType == StageType.Rock) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lists vehicle types by integer value in a fixed range, leaving out the player's current one.
	/// Bad vehicles use values 1 and 2, or 1 to 3 on a rock stage; good ones use 3 to 5, or 4 and 5
	/// on a rock stage. For example, a player on value 2 outside a rock stage gets only 1 as a bad
	/// vehicle.
	/// </summary>
	private static Array<Player.VehicleType> GetVehicles(bool isBadVehicle) {
		Array<Player.VehicleType> vehicles = new Array<Player.VehicleType>(16);
		int minCount;
		int currentVehicle = (int)Game.player.vehicleType;
		int minValue;
		int maxValue;		
		
		if (isBadVehicle) {
			minCount = 2;
			if (IsRockLevel()) {
				minCount += 1;
			}
			minValue = 1;
			maxValue = (minCount + 1);
		} else {
			minCount = 3;
			if (IsRockLevel()) {
				minCount -= 1;
			}
			minValue = (6 - minCount);
			maxValue = 6;
		}		
		
		for (int i = minValue; i < maxValue; i++) {
			if (i != currentVehicle) {
				vehicles.Add((Player.VehicleType)i);
			}
		}
		return vehicles;
	}

	private static Array<Player.VehicleType> GetBadVehicles() {
		return GetVehicles(true);
	}

	private static Array<Player.VehicleType> GetGoodVehicles() {
		return GetVehicles(false);
	}
	
	private static Player.VehicleType _lastVehicleType;
	private static List<Player.VehicleType> _types = new List<Player.VehicleType>(4);
	/// <summary>
	/// Picks Airplane, Hover or Orni at random. If the pick equals the previous result, it is
	/// removed and one of the other two is drawn, so no type is returned twice in a row; integer
	/// Random.Range excludes its upper bound.
	/// </summary>
	public static Player.VehicleType GetNewVehicleType(Player.VehicleType currentVehicle, bool isGoodVehicle) {
		_types.Clear();
		_types.Add(Player.VehicleType.Airplane);
		_types.Add(Player.VehicleType.Hover);
		_types.Add(Player.VehicleType.Orni);
		int index = UnityEngine.Random.Range(0, 3);
		Player.VehicleType newVehicle = _types[index];
		if (newVehicle == _lastVehicleType) {
			_types.RemoveAt(index);
			newVehicle = _types[UnityEngine.Random.Range(0, 2)];
		}
		_lastVehicleType = newVehicle;
		return newVehicle;
	}
	
	/// <summary>
	/// Returns null for a missing prefab. Local position and scale are copied after parenting,
	/// because setting transform.parent keeps the world position and so alters the local values.
	/// </summary>
	public static GameObject InstantiateGameObject(GameObject prefub, Transform parent, string goName) {
		if (prefub) {
			GameObject newGO = GameObject.Instantiate(prefub) as GameObject;
			newGO.name = goName;
			if (parent != null) {
				newGO.transform.parent = parent;
			}
			newGO.transform.localPosition = prefub.transform.localPosition;
			newGO.transform.localScale = prefub.transform.localScale;
			return newGO;
		}
		return null;
	}	
}
