// Plain stand-in of the app store's billing service: nothing is paid, so every purchase fails unless a test marked the product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<List<string>> restoreFinishedEvent;

	static List<string> _bought = new List<string>();

	public static void MarkBoughtForTest(string productId) {
		if (!_bought.Contains(productId)) {
			_bought.Add(productId);
		}
	}

	public static void Purchase(string productId) {
		Debug.Log("AppStore: purchase " + productId);
		bool paid = _bought.Contains(productId);
		ServiceDispatcher.Later(delegate {
			if (paid) {
				Debug.Log("AppStore: purchase succeeded " + productId);
				purchaseSucceededEvent?.Invoke(productId);
			} else {
				Debug.Log("AppStore: purchase failed " + productId + ": not paid");
				purchaseFailedEvent?.Invoke(productId, "Payment not completed");
			}
		});
	}

	public static void RestoreCompletedTransactions() {
		Debug.Log("AppStore: restore");
		List<string> ids = new List<string>(_bought);
		ServiceDispatcher.Later(delegate {
			Debug.Log("AppStore: restored " + ids.Count + " products");
			restoreFinishedEvent?.Invoke(ids);
		});
	}
}
