/*
 * Stores how many times each tutorial tip has been seen, as a JSON object that maps each type name
 * to its count under the game data path. Load zeroes every count and then takes the saved ones,
 * and Save writes all counts back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class TutorialData : ScriptableObject
{
	[Serializable]
	public class TutorialItem
	{
		// The names double as localisation keys: "ttrl" + type.
		public enum TutorialTypes
		{
			Start,
			Fruit,
			Gadgetry,
			Gears,
			Repare,
			LoseEnergy,
			LoosControl,
			Frozen,
			Colden,
		}

		public TutorialTypes type;
		public int currentCount;
		// A tip is shown until it was seen this many times.
		public int maxCount = 1;
	}

	public TutorialItem[] items;

	public static string GetDataPath() {
		return string.Format("{0}/{1}", GameManager.GetDataPath(), "Tutorial");
	}

	public static string GetFilePath() {
		return string.Format("{0}/{1}", GetDataPath(), "TutorialData.json");
	}

	public TutorialItem GetTutorialItem(TutorialItem.TutorialTypes type) {
		foreach (TutorialItem item in items) {
			if (item.type == type) {
				return item;
			}
		}
		// Null when no item has that type.
		return null;
	}

	public void Load() {
		foreach (TutorialItem item in items) {
			item.currentCount = 0;
		}
		if (File.Exists(GetFilePath())) {
			JsonData data = JsonMapper.ToObject(File.ReadAllText(GetFilePath()));
			foreach (TutorialItem item in items) {
				// Types missing from the file keep 0, so a tip added later starts as unseen.
				if (data.ContainsKey(item.type.ToString())) {
					item.currentCount = (int)data[item.type.ToString()];
				}
			}
		}
	}

	public void Save() {
		if (!Directory.Exists(GetDataPath())) {
			Directory.CreateDirectory(GetDataPath());
		}
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (TutorialItem item in items) {
			// Assigning by index rather than Add means a type listed twice keeps the last item's
			// count instead of throwing.
			counts[item.type.ToString()] = item.currentCount;
		}
		File.WriteAllText(GetFilePath(), JsonMapper.ToJson(counts));
	}
}
