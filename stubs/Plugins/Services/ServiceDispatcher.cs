// Plain stand-in of the plug-ins' main-thread callback object: runs the services' answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceDispatcher : MonoBehaviour
{
	static ServiceDispatcher _instance;

	List<Action> _queue = new List<Action>();
	List<int> _queuedAt = new List<int>();
	internal HashSet<string> bought = new HashSet<string>();
	internal bool facebookSession;
	internal bool twitterLoggedIn;

	internal static ServiceDispatcher instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("ServiceDispatcher");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ServiceDispatcher>();
			}
			return _instance;
		}
	}

	internal static void Later(Action action) {
		instance._queue.Add(action);
		instance._queuedAt.Add(Time.frameCount);
	}

	// calls each handler but those of destroyed objects (left subscribed by a game that Host.Reset ended)
	internal static void Raise<T>(T handlers, Action<T> call) where T : Delegate {
		if (handlers == null) {
			return;
		}
		foreach (Delegate handler in handlers.GetInvocationList()) {
			UnityEngine.Object target = handler.Target as UnityEngine.Object;
			if ((object)target == null || target != null) {
				call((T)handler);
			}
		}
	}

	void Update() {
		int i = 0;
		while (i < _queue.Count) {
			if (_queuedAt[i] < Time.frameCount) {
				Action action = _queue[i];
				_queue.RemoveAt(i);
				_queuedAt.RemoveAt(i);
				action();
			} else {
				i++;
			}
		}
	}
}
