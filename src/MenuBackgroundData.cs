/*
 * Holds a looping menu background slideshow made of ordered background clusters: an opening story,
 * a dog start cluster, the middle clusters played in shuffled order, then a dog end cluster. Story
 * index 0 is the opening, 1 is the dog start, the last index is the dog end, and every index
 * between them maps through the shuffle array to a middle cluster. Callers advance with
 * SetNextBackgroundData, read the current object with GetCurrentBackgroundData, and persist the
 * position as JSON. The shuffle array must be filled by ResetStory, RandomizeStory or Load before
 * a middle story is shown.
 */
using System;
using System.IO;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MenuBackgroundData : ScriptableObject {
    public BackgroundClasterData startGameStory;
    public BackgroundClasterData dogStartClaster;
    public BackgroundClasterData[] dogMiddleClaster;

    /// <summary>
    /// Shuffled order of middle cluster indices, one slot per middle story.
    /// </summary>
    private int[] _randomStory;

    public BackgroundClasterData dogEndClaster;

    public int currentStory = 0;

    [Serializable]
    public sealed class BackgroundClasterData {
        public GameObject[] backgrounds;

        public int currentBackground = 0;

        public void ResetStory() {
            currentBackground = 0;

        }
        public void LoadData(JsonData jsonData)
        {
            currentBackground = (int)jsonData;
        }

        public int GetSaveData()
        {
            return currentBackground;
        }

        public GameObject GetCurrentBackground()
        {
            return backgrounds[currentBackground];
        }

        /// <summary>
        /// Advances and returns false once the index reaches Length. For example, with 3
        /// backgrounds, moving from 2 to 3 returns false and leaves the index at 3 until the next
        /// ResetStory.
        /// </summary>
        public bool SetNextBackground()
        {
            currentBackground++;
            if (currentBackground == backgrounds.Length) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The 3 fixed clusters plus the middle ones. With 2 middle clusters this gives 5 stories, so
    /// the end story is index 4 and the middle stories are 2 and 3.
    /// </summary>
    public int GetStoryesCount() {
        return 3 + dogMiddleClaster.Length;
    }
    public int GetStoryLength() {
        int result = 0;
        result += startGameStory.backgrounds.Length;
        result += dogStartClaster.backgrounds.Length;
        result += dogEndClaster.backgrounds.Length;
        foreach (BackgroundClasterData data in dogMiddleClaster) {
            result += data.backgrounds.Length;
        }
        return result;
    }
    /// <summary>
    /// The branch is chosen by currentStory, and storyIndex is used only for the middle lookup. The
    /// only caller passes currentStory.
    /// </summary>
    public GameObject GetStory(int storyIndex) {
        if (currentStory == 0) {
            return startGameStory.GetCurrentBackground();
        } else if (currentStory == 1) {
            return dogStartClaster.GetCurrentBackground();
        }
        else if (currentStory == GetStoryesCount() - 1) {
            return dogEndClaster.GetCurrentBackground();
        }

        // Middle stories start at index 2, so 2 is subtracted to index the shuffle array.
        int middleID = _randomStory[storyIndex - 2];
        return dogMiddleClaster[middleID].GetCurrentBackground();
    }

    public void SetNextBackgroundData()
    {
        // The opening story advances after a single step, without moving its own cluster index.
        if (currentStory == 0) {
            currentStory++;
        }
        else if (currentStory == 1) {
            if (!dogStartClaster.SetNextBackground())
            {
                currentStory++;
            }
        }
        else if (currentStory == GetStoryesCount() - 1)
        {
            if (!dogEndClaster.SetNextBackground())
            {
                // After the end cluster finishes, everything restarts from story 0 with a new
                // shuffle.
                ResetStory();
            }
        }

        else
        {
            int middleID = _randomStory[currentStory - 2];
            if (!dogMiddleClaster[middleID].SetNextBackground())
            {
                currentStory++;
            }
        }
    }

    public GameObject GetCurrentBackgroundData() {
        return GetStory(currentStory);
    }
    /// <summary>
    /// Draws the middle indices without replacement. Range with int bounds excludes ids.Count, so
    /// each remaining id can be picked, and each index appears exactly once.
    /// </summary>
    public void RandomizeStory() {
        _randomStory = new int[dogMiddleClaster.Length];
        List<int> ids = new List<int>(dogMiddleClaster.Length);
        for (int i = 0; i < dogMiddleClaster.Length; i++) {
            ids.Add(i);

        }
        int count = 0;
        while (ids.Count > 0) {
            int elementID = UnityEngine.Random.Range(0, ids.Count);
            _randomStory[count++] = ids[elementID];
            ids.RemoveAt(elementID);
        }
    }
    public void ResetStory() {
        currentStory = 0;

        startGameStory.ResetStory();
        dogStartClaster.ResetStory();
        foreach (BackgroundClasterData data in dogMiddleClaster) {
            data.ResetStory();
        }
        dogEndClaster.ResetStory();

        // Reshuffles on every restart, so the middle order differs between loops.
        RandomizeStory();
    }

    
   
    public static string GetFolderPath()
    {
        return string.Format("{0}/MenuBackgroundData", (GameManager.GetDataPath()) );
    }
    public static string GetFilePath()
    {
        return string.Format("{0}/{1}", GetFolderPath(), "MenuBackgroundData.json");
    }

    /// <summary>
    /// Does nothing if the file is missing. The middle keys are read by index and must match the
    /// keys written by Save.
    /// </summary>
    public void Load()
    {
        if (File.Exists(GetFilePath()))
        {
            String strLoad = File.ReadAllText(GetFilePath());
            JsonData jsonData = JsonMapper.ToObject(strLoad);

            currentStory = (int) jsonData ["currentStory"];

            _randomStory = new int[jsonData ["randomStory"].Count];
            for (int i = 0; i < _randomStory.Length; i++) {
                _randomStory [i] = (int)jsonData ["randomStory"] [i];
            }
            startGameStory.LoadData(jsonData["startStory"]);
            dogStartClaster.LoadData(jsonData["dogStartClaster"]);
            dogEndClaster.LoadData(jsonData["dogEndClaster"]);

            for (int i = 0; i < dogMiddleClaster.Length; i++) {
                dogMiddleClaster [i].LoadData (jsonData ["dogMiddleClaster" + i]);
            }

        }
    }
    public void Save()
    {
        // The folder must exist before WriteAllText can create the file.
        if (!Directory.Exists(GetFolderPath()))
        {
            Directory.CreateDirectory(GetFolderPath());
        }

        Dictionary<string, System.Object> jsonData = new Dictionary<string, System.Object>();
        jsonData.Add("currentStory", currentStory);
        jsonData.Add("randomStory", _randomStory);

        jsonData.Add("startStory", startGameStory.GetSaveData());
        jsonData.Add("dogStartClaster", dogStartClaster.GetSaveData());
        jsonData.Add("dogEndClaster", dogEndClaster.GetSaveData());

        // Each middle cluster is written as "dogMiddleClaster" plus its array position, the same
        // keys that Load reads.
        int middleIndex = 0;
        foreach (BackgroundClasterData data in dogMiddleClaster) {
            jsonData.Add("dogMiddleClaster" + middleIndex, data.GetSaveData());
            middleIndex++;
        }

        string jsonDataString = JsonMapper.ToJson(jsonData);

        File.WriteAllText(GetFilePath(), jsonDataString);
    }
}
