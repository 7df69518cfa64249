// Plain stand-in of NGUI 2.x helpers: NGUITools, NGUIMath, BetterList and Localization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;
	static bool mLoaded;

	// kept in PlayerPrefs "Sound"
	public static float soundVolume {
		get {
			if (!mLoaded) {
				mLoaded = true;
				mSoundVolume = PlayerPrefs.GetFloat("Sound", 1f);
			}
			return mSoundVolume;
		}
		set {
			if (mLoaded && mSoundVolume == value) return;
			mLoaded = true;
			mSoundVolume = value;
			PlayerPrefs.SetFloat("Sound", value);
		}
	}

	// a shown copy of prefab (a hidden row template too) under parent, keeping its local placement, on the parent's layer
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null) {
			Transform t = go.transform, p = prefab.transform;
			t.parent = parent.transform;
			t.localPosition = p.localPosition;
			t.localRotation = p.localRotation;
			t.localScale = p.localScale;
			go.layer = parent.layer;
		}
		go.SetActiveRecursively(true);
		return go;
	}

	// as under Unity 4's nested activation: off clears the object's own flag and leaves its children's;
	// on sets it, and its children's too where all of them are off (as a Unity 3.5 scene leaves them)
	public static void SetActive(GameObject go, bool state) {
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.active = false;
	}

	static void Activate(Transform t) {
		t.gameObject.active = true;
		foreach (Transform child in t) if (child.gameObject.activeSelf) return;
		foreach (Transform child in t) Activate(child);
	}
}

public static class NGUIMath
{
	// a rectangle in pixels (y down from the top) to texture coordinates (0..1, y up)
	public static Rect ConvertToTexCoords(Rect rect, int width, int height) {
		if (width == 0 || height == 0) return rect;
		float w = width, h = height;
		return new Rect(rect.xMin / w, 1f - rect.yMax / h, (rect.xMax - rect.xMin) / w, (rect.yMax - rect.yMin) / h);
	}
}

public class BetterList<T> : IEnumerable<T>
{
	T[] buffer;
	public int size;


	public void Add(T item) {
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public void Release() {
		buffer = null;
		size = 0;
	}

	public IEnumerator<T> GetEnumerator() {
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}

public class Localization : MonoBehaviour
{
	static Localization mInstance;
	Dictionary<string, string> mTable;

	// the one in the scene, else a new one kept across level loads
	public static Localization instance {
		get {
			if (mInstance == null) {
				mInstance = (Localization)UnityEngine.Object.FindObjectOfType(typeof(Localization));
				if (mInstance == null) {
					GameObject go = new GameObject("Localization");
					UnityEngine.Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	// the text for key from Resources/Localization/English.txt; the key itself when missing
	public string Get(string key) {
		if (mTable == null) mTable = Load();
		string v;
		return key != null && mTable.TryGetValue(key, out v) ? v : key;
	}

	static Dictionary<string, string> Load() {
		var table = new Dictionary<string, string>();
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "English.txt");
		if (!File.Exists(file)) return table;
		foreach (string raw in File.ReadAllLines(file)) {
			string line = raw.TrimEnd('\r');
			if (line.TrimStart().StartsWith("//")) continue;
			int at = line.IndexOf(" = ", StringComparison.Ordinal);
			if (at < 0) continue;
			table[line.Substring(0, at).Trim()] = line.Substring(at + 3).Replace("\\n", "\n");
		}
		return table;
	}
}
