// Plain stand-in of the plug-ins' main-thread callback object: runs the services' answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceDispatcher : MonoBehaviour
{
	static ServiceDispatcher _instance;

	List<Action> _queue = new List<Action>();
	List<int> _queuedAt = new List<int>();

	internal static void Later(Action action) {
		if (_instance == null) {
			GameObject go = new GameObject("ServiceDispatcher");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<ServiceDispatcher>();
		}
		_instance._queue.Add(action);
		_instance._queuedAt.Add(Time.frameCount);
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
