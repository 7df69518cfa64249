/*
 * Keeps the player's saved thought total and death count in a JSON file under the persistent data
 * path, and picks the story background shown for the current death count. Activate resets to
 * defaults, loads the file if one exists and subscribes to Game events. Shop changes to thoughts
 * are saved at once, thoughts collected in a run are added at game over, and each death advances
 * the story until a completed game resets it.
 */
using UnityEngine;
using System.IO;
using LitJson;
using System.Collections.Generic;

public class UserData : BaseGameLogicManager {
	
	public int currentGameThoughts;
	private int _thoughts;
	private int _theNumberOfDeaths;
	
	private bool _isCompleteGame;
	
	private GameObject _storyGameObject;
	private int _storyGameObjectNumOfDeath;
	public MenuBackgroundData backgroundStoryData;
	
	public int thoughts {
		get {
			return _thoughts;
		}
	}
	
	public int numberOfDeaths {
		get {
			return _theNumberOfDeaths;
		}
	}
	
	public static string GetDataPath() {
		return string.Format("{0}/{1}", GameManager.GetDataPath(), "UserData");
	}
	
	public static string GetFilePath() {
		return string.Format("{0}/{1}", GetDataPath(), "UserData.json");
	}
	
	/// <summary>
	/// Without a file, the defaults from InitDefaultsData remain and false is returned; when the
	/// file exists, both keys are read as ints.
	/// </summary>
	private bool LoadUserData() {
		if (File.Exists(GetFilePath())) {
			string jsonString = File.ReadAllText(GetFilePath());
			JsonData jsonData = JsonMapper.ToObject(jsonString);
			_thoughts = (int)jsonData["thoughts"];
			_theNumberOfDeaths = (int)jsonData["numberOfDeaths"];
			backgroundStoryData.Load();
			return true;
		}
		return false;
	}
	
	private void SaveUserData() {
		if (!Directory.Exists(GetDataPath())) {
			Directory.CreateDirectory(GetDataPath());
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("thoughts", thoughts);
		dictionary.Add("numberOfDeaths", numberOfDeaths);
		string data = JsonMapper.ToJson(dictionary);
		File.WriteAllText(GetFilePath(), data);
		backgroundStoryData.Save();
	}

	/// <summary>
	/// Shop and real-money changes go straight into the saved total, while thought objects only add
	/// to the current run until GameOver.
	/// </summary>
	private void PlayerChangeThought(Game.ChangeThoughtSource changeThoughtSource, int value) {
		if (changeThoughtSource == Game.ChangeThoughtSource.RealMoneyShop || changeThoughtSource == Game.ChangeThoughtSource.Shop) {
			_thoughts += value;
			SaveUserData();
		} else if (changeThoughtSource == Game.ChangeThoughtSource.ThoughtObject) {
			currentGameThoughts += value;
		}
	}
	
	private void GameStart() {
		_isCompleteGame = false;
		currentGameThoughts = 0;
	}
	
	private void GameOver() {
		_thoughts += currentGameThoughts;
		
		// A player with no recorded deaths ends with at least 600 thoughts: 150 saved plus 100
		// collected in the first lost run becomes 600.
		if (_theNumberOfDeaths == 0 && _thoughts < 600) {
			_thoughts = 600;
		}
		
		// A completed game resets the death count and the story instead of counting a death.
		if (_isCompleteGame) {
			ResetStory(false);
		} else {
			_theNumberOfDeaths++;
			backgroundStoryData.SetNextBackgroundData();
		}
		this.SaveUserData();
	}

	private void PlayerCompleteGame() {
		_isCompleteGame = true;
	}

	private void InitDefaultsData() {
		_thoughts = 0;
		_theNumberOfDeaths = 0;
		backgroundStoryData.ResetStory();
	}
	
	public override void Activate() {
		InitDefaultsData();
		LoadUserData();
		Game.PlayerChangeThought += PlayerChangeThought;
		Game.GameStart += GameStart;
		Game.GameOver += GameOver;
		Game.PlayerCompleteGame += PlayerCompleteGame;
		_storyGameObject = null;
		_storyGameObjectNumOfDeath = -1;
	}

	public void ResetStory(bool isInitBack) {
		_theNumberOfDeaths = 0;
		PlayerPrefs.SetInt("isShowIntroMovie", 1);
		backgroundStoryData.ResetStory();
		if(isInitBack && _storyGameObject != null) {
			SetNextStory(_storyGameObject.transform.parent);
		}
		SaveUserData();
	}
	
	/// <summary>
	/// The intro movie flag is set only when the death count is zero. An existing background is
	/// kept if it was built for the same death count. Once the count reaches the story length, it
	/// wraps to 0 and the story resets, so a count of 5 in a story of length 5 starts again from 0.
	/// </summary>
	public void SetNextStory(Transform storyParent) {
		if (_theNumberOfDeaths == 0) {
			PlayerPrefs.SetInt("isShowIntroMovie", 1);
			backgroundStoryData.RandomizeStory();
			backgroundStoryData.Save();
		} else {
			PlayerPrefs.SetInt("isShowIntroMovie", 0);
		}
		
		if (_storyGameObject != null) {
			if (_storyGameObjectNumOfDeath == _theNumberOfDeaths) {
				return;
			}
			GameObject.Destroy(_storyGameObject);
		}
		int totalStoryLength = backgroundStoryData.GetStoryLength();
		
		if (_theNumberOfDeaths >= totalStoryLength) {
			this._theNumberOfDeaths = 0;
			_storyGameObjectNumOfDeath = -1;
			backgroundStoryData.ResetStory();
		}
		
		GameObject story = backgroundStoryData.GetCurrentBackgroundData();
		if (story) {
			_storyGameObject = GameObject.Instantiate(story) as GameObject;
			_storyGameObject.name = "StoryBackground";
			_storyGameObject.transform.parent = storyParent;
			_storyGameObject.transform.localPosition = Vector3.zero;
			_storyGameObject.transform.localScale = story.transform.localScale;
			_storyGameObjectNumOfDeath = _theNumberOfDeaths;
		}
	}

	public bool IsShowStartComix() {
		return _theNumberOfDeaths == 0;
	}
	
	public bool IsShowEndComix() {
		return _isCompleteGame;
	}
}
