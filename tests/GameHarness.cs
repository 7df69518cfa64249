using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// a class of tests that start the game: each test's data folders go when it ends
public abstract class GameTest : IDisposable
{
	public void Dispose() {
		if (Directory.Exists(GameHarness.dataRoot)) {
			Directory.Delete(GameHarness.dataRoot, true);
		}
	}
}

// Starts the game the way the example does, in a fresh data folder, and plays it as a player would.
public static class GameHarness
{
	// the game's static state as it is before any start: each test begins from it, as a new process would
	static List<Tuple<FieldInfo, object, ArrayList>> _statics;

	public static string dataPath;

	// the data folders of the running test, removed when it ends (GameTest)
	internal static readonly string dataRoot = Path.Combine(Path.GetTempPath(), "game-test-" + Environment.ProcessId);

	public static void Boot(bool showIntroMovie = false, string reuseDataPath = null) {
		RestoreStatics();
		dataPath = reuseDataPath ?? Path.Combine(dataRoot, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Host.echo = false;
		Host.Reset(dataPath);
		if (reuseDataPath == null) {
			PlayerPrefs.SetInt("isShowIntroMovie", showIntroMovie ? 1 : 0);
		}
		Program.RegisterLevels();
		Host.Start(0);
	}

	// boots and runs until the menu of level 1 is up
	public static void BootToMenu(string reuseDataPath = null) {
		Boot(false, reuseDataPath);
		Assert.True(RunUntil(() => Application.loadedLevel == 1 && GameManager.userData != null, 30f), "the menu did not come up");
		Host.RunFrames(10);
	}

	// boots to the menu and presses Play: the run is on when the play screen is
	public static void StartRun(string reuseDataPath = null) {
		BootToMenu(reuseDataPath);
		Click("btnPlay");
		Assert.True(RunUntil(() => GameManager.currentScreen == GameManager.UIScreenType.ScreenPlayGame && Game.player != null, 30f), "the run did not start");
	}

	public static bool RunUntil(Func<bool> done, float maxSeconds) {
		for (int i = 0; i < maxSeconds / Host.frameTime; i++) {
			if (done()) {
				return true;
			}
			Host.Frame();
		}
		return done();
	}

	public static GameObject Find(string name) {
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go;
	}

	// what NGUI's UICamera does on a tap: OnClick to the touched object
	public static void Click(string name) {
		Find(name).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Frame();
	}

	// a score table full of better scores: a run's end goes straight to the results
	public static void SaveBetterScores() {
		Directory.CreateDirectory(Path.Combine(dataPath, "ScoresData"));
		File.WriteAllText(Path.Combine(dataPath, "ScoresData", "ScoresData.json"), "{\"table\":[" + string.Join(",", Enumerable.Repeat("{\"name\":\"Ace\",\"count\":99999999}", 10)) + "]}");
	}

	// what the game saved under its data folder
	public static string Saved(params string[] path) {
		return File.ReadAllText(Path.Combine(dataPath, Path.Combine(path)));
	}

	// no script failed or logged an error along the way
	public static void NoErrors() {
		string errors = string.Join("\n", Host.log.Where(line => line.StartsWith("Exception: ") || line.StartsWith("Error: ")));
		Assert.True(errors == "", errors);
	}

	public static string Label(string name) {
		return Find(name).GetComponent<UILabel>().text;
	}

	static IEnumerable<Type> GameTypes() {
		foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(UILabel).Assembly }) {
			foreach (Type type in assembly.GetTypes()) {
				if (!type.ContainsGenericParameters) {
					yield return type;
				}
			}
		}
	}

	static void RestoreStatics() {
		if (_statics == null) {
			_statics = new List<Tuple<FieldInfo, object, ArrayList>>();
			foreach (Type type in GameTypes()) {
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!field.IsLiteral) {
						object value = field.GetValue(null);
						ArrayList contents = value is IEnumerable && !(value is string) ? new ArrayList() : null;
						if (contents != null) {
							IEnumerator items = value is IDictionary ? ((IDictionary)value).GetEnumerator() : ((IEnumerable)value).GetEnumerator();
							while (items.MoveNext()) {
								contents.Add(items.Current);
							}
						}
						_statics.Add(Tuple.Create(field, value, contents));
					}
				}
			}
			return;
		}
		foreach (Tuple<FieldInfo, object, ArrayList> saved in _statics) {
			FieldInfo field = saved.Item1;
			if (!field.IsInitOnly) {
				field.SetValue(null, saved.Item2);
			}
			object value = field.GetValue(null);
			if (value is Array && saved.Item3 != null) {
				saved.Item3.CopyTo((Array)value);
			} else if (value is IDictionary && saved.Item3 != null) {
				((IDictionary)value).Clear();
				foreach (DictionaryEntry entry in saved.Item3) {
					((IDictionary)value)[entry.Key] = entry.Value;
				}
			} else if (saved.Item3 != null && value.GetType().GetMethod("Clear", Type.EmptyTypes) != null) {
				// lists, sets, queues and stacks: the same items again
				value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
				MethodInfo add = value.GetType().GetMethod("Add") ?? value.GetType().GetMethod("Enqueue") ?? value.GetType().GetMethod("Push");
				foreach (object item in saved.Item3) {
					add.Invoke(value, new[] { item });
				}
			}
		}
	}
}
