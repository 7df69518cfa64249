// Plain stand-in of the Android social plug-in's Twitter side: signs in at once, records each tweet, answers on the next frame; no network.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterAndroid
{
	public static List<string> posts = new List<string>();
	static bool _loggedIn;

	public static void init(string consumerKey, string consumerSecret) {
		Debug.Log("Twitter: init " + consumerKey);
		ServiceDispatcher.Later(TwitterAndroidManager.RaiseInitialized);
	}

	public static bool isLoggedIn() {
		return _loggedIn;
	}

	public static void showLoginDialog() {
		Debug.Log("Twitter: login");
		_loggedIn = true;
		ServiceDispatcher.Later(TwitterAndroidManager.RaiseLoginSucceeded);
	}

	public static void postUpdate(string update) {
		posts.Add(update);
		Debug.Log("Twitter: post " + update);
		ServiceDispatcher.Later(delegate { TwitterAndroidManager.RaiseRequestSucceeded(update); });
	}
}

public static class TwitterAndroidManager
{
	public static event Action twitterInitializedEvent;
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void RaiseInitialized() {
		twitterInitializedEvent?.Invoke();
	}

	internal static void RaiseLoginSucceeded() {
		// Always passes "player", where the plug-in passes the signed-in user's screen name.
		loginDidSucceedEvent?.Invoke("player");
	}

	internal static void RaiseRequestSucceeded(object result) {
		requestSucceededEvent?.Invoke(result);
	}
}
