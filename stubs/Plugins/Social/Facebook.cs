// Plain stand-in of the Android social plug-in's Facebook side: signs in at once, records each post, answers on the next frame; no network.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	static bool _session;

	public static void init(string appId) {
		Debug.Log("Facebook: init " + appId);
	}

	public static bool isSessionValid() {
		return _session;
	}

	public static void loginWithRequestedPermissions(string[] permissions) {
		Debug.Log("Facebook: login with " + string.Join(", ", permissions));
		_session = true;
		ServiceDispatcher.Later(FacebookManager.RaiseLoginSucceeded);
	}

	public static void logout() {
		Debug.Log("Facebook: logout");
		_session = false;
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();
	public static List<string> posts = new List<string>();

	public void postImage(byte[] image, string message, Action<string, object> completionHandler) {
		Post("image (" + image.Length + " bytes): " + message, completionHandler);
	}

	public void postMessage(string message, Action<string, object> completionHandler) {
		Post(message, completionHandler);
	}

	void Post(string post, Action<string, object> completionHandler) {
		posts.Add(post);
		Debug.Log("Facebook: post " + post);
		string id = "post" + posts.Count;
		ServiceDispatcher.Later(delegate { completionHandler?.Invoke(null, new Dictionary<string, object> { { "id", id } }); });
	}
}

public static class FacebookManager
{
	/// <summary>
	/// Only loginSucceededEvent is raised here, one frame after a login; the failure,
	/// reauthorization and composer events never fire, since no login here fails.
	/// </summary>
	public static event Action preLoginSucceededEvent;
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action facebookReauthorizationWithPublishPermissionsSucceededEvent;
	public static event Action<string> facebookReauthorizationWithPublishPermissionsFailedEvent;
	public static event Action<bool> facebookComposerCompletedEvent;

	internal static void RaiseLoginSucceeded() {
		loginSucceededEvent?.Invoke();
	}
}
