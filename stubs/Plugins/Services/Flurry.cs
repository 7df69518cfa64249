// Plain stand-in of Flurry analytics: records the session calls and events it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class Flurry
{
	public static List<string> events = new List<string>();

	public static void StartSession(string apiKey) {
		Record("start session");
	}

	public static void LogEvent(string eventName) {
		Record(eventName);
	}

	public static void EndSession() {
		Record("end session");
	}

	static void Record(string entry) {
		events.Add(entry);
		Debug.Log("Flurry: " + entry);
	}
}
