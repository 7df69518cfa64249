// Plain stand-in of Flurry analytics: logs the session calls it is sent.
using UnityEngine;

public static class Flurry
{
	public static void StartSession(string apiKey) {
		Debug.Log("Flurry: start session");
	}

	public static void EndSession() {
		Debug.Log("Flurry: end session");
	}
}
