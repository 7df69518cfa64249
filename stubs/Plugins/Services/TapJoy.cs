// Plain stand-in of the TapJoy offer wall: no offers and no points.
using System;
using UnityEngine;

public static class TapJoy
{
	public static event Action<int> tapPointsReceivedEvent;

	public static void Connect(string appId, string secretKey) {
		Debug.Log("TapJoy: connect " + appId);
	}

	public static void ShowOffers() {
		Debug.Log("TapJoy: show offers (none)");
	}

	public static void GetTapPoints() {
		Debug.Log("TapJoy: get tap points");
		ServiceDispatcher.Later(delegate { tapPointsReceivedEvent?.Invoke(0); });
	}

	public static void SpendTapPoints(int points) {
		Debug.Log("TapJoy: spend " + points + " tap points (none to spend)");
	}
}
