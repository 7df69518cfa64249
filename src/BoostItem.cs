/*
 * Keeps a per-type player count for each boost and stores it as JSON in one file per type, named
 * after the enum's integer value. OnEnable resets the count to zero, then loads the stored value
 * when that type's file exists. ChangePlayerItemsCount adjusts the count, keeps it from going
 * below zero, passes the type name to Game, and saves straight away.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BoostItem : ScriptableObject
{
    /// <summary>
    /// File names use each member's integer value, so reordering these members would make a type
    /// read another type's saved count.
    /// </summary>
    public enum BoostType
    {
        DoublePepper,
        HalfRocket,
        Medicine,
        MedicineChest,
        LightingConductor,
        Armor,
        FlavorEnhancer,
        max
    };

    public BoostType type;
    public string sprite;
    public int currentPlayerCount;

    private void InitDefaults()
    {
        currentPlayerCount = 0;
    }

    public static string GetDataPath()
    {
        return string.Format("{0}/BoostData", GameManager.GetDataPath());
    }

    public static string GetFilePath(int boostId)
    {
        // With MedicineChest (value 3), this gives "<data path>/BoostData/BoostData3.json".
        return string.Format("{0}/{1}", GetDataPath(), "BoostData" + boostId + ".json");
    }

    public void Load()
    {
        if (File.Exists(GetFilePath((int)type)))
        {
            // Read the json from the file into a string
            string jsonString = File.ReadAllText(GetFilePath((int)type));
            JsonData dataAsJson = JsonMapper.ToObject(jsonString);

            currentPlayerCount = (int)dataAsJson["currentPlayerCount"];
        }
    }

    public void Save()
    {
        if (!Directory.Exists(BoostItem.GetDataPath()))
        {
            Directory.CreateDirectory(BoostItem.GetDataPath());
        }

        Dictionary<string, object> jsonSaveData = new Dictionary<string, object>();
        jsonSaveData.Add("currentPlayerCount", currentPlayerCount);

        // Convert the dictionary to JSON
        string jsonString = JsonMapper.ToJson(jsonSaveData);
        // Write to file
        File.WriteAllText(BoostItem.GetFilePath((int)type), jsonString);
    }

    void OnEnable()
    {
        // Defaults are set first, so a type with no saved file starts at zero.
        InitDefaults();
        Load();
    }

    public void ChangePlayerItemsCount(int count)
    {
        currentPlayerCount += count;

        // With a count of 1 and a change of -3 the total is -2, which is clamped to 0.
        if (currentPlayerCount < 0)
        {
            currentPlayerCount = 0;
        }
        // Called for every change, including additions, before the new count is written.
        Game.TriggerPlayerUseConsumableItem(type.ToString());
        Save();
    }
}
