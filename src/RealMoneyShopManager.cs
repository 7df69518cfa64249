/*
 * Connects the app store's purchase events to the game. On activation it subscribes to them and
 * asks the store to restore past purchases. A purchase opens a progress dialog, and success or
 * failure closes it. Success credits the product, and both success and a finished restore refresh
 * whichever shops are registered in the static fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class RealMoneyShopManager : BaseGameLogicManager
{
	public RealMoneyShopItem[] items;
	public RealMoneyShopItem kidMode;
	public RealMoneyShopItem multyIdea;

	public static ButtonsFeature buttonsFeature;
	public static IdeasShop ideaShop;
	public static StoreKidProgressDialog currentStoreKidProgressDialog;

	private List<RealMoneyShopItem> AllItems() {
		List<RealMoneyShopItem> all = new List<RealMoneyShopItem>(items);
		all.Add(kidMode);
		all.Add(multyIdea);
		return all;
	}

	// What was bought is asked of the store at every start; nothing is kept on the device.
	public override void Activate() {
		AppStore.purchaseSucceededEvent += PurchaseSucceeded;
		AppStore.purchaseFailedEvent += PurchaseFailed;
		AppStore.restoreFinishedEvent += RestoreFinished;
		AppStore.RestoreCompletedTransactions();
	}

	public void PurchaseProduct(string productId) {
		UIManager.CreateAndShowStoreKidProgressDialog();
		AppStore.Purchase(productId);
	}

	public void RestoreCompletedTransactions() {
		AppStore.RestoreCompletedTransactions();
	}

	// Kid mode and triple ideas are kept for good; thoughts are credited once per purchase, not on restore.
	private void Credit(string productId, bool isRestore) {
		// Ids are compared lower-cased on both sides, because callers pass them already lowered;
		// every item with a matching id is marked.
		List<RealMoneyShopItem> bought = AllItems().FindAll(item => item.googlePlayID.ToLower() == productId);
		foreach (RealMoneyShopItem item in bought) {
			if (item.type.type != RealMoneyShopItemType.ItemType.Thoughts) {
				item.type.isBuy = true;
			}
		}
		// A restore only re-marks owned items, and an unknown id changes nothing further.
		if (isRestore || bought.Count == 0) {
			return;
		}
		// Only the first match is credited; a thoughts item adds its count.
		if (bought[0].type.type == RealMoneyShopItemType.ItemType.Thoughts) {
			Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, bought[0].count);
		}
		Game.TriggerPlayerBuyInIdeaShop(bought[0]);
	}

	private void UpdateShops() {
		if (ideaShop != null) {
			ideaShop.UpdateAfterBuy();
		}
		if (buttonsFeature != null) {
			buttonsFeature.CheckBoughtFeature();
		}
	}

	private void CloseProgressDialog() {
		// Set back to true whether the purchase succeeded or failed.
		GameManager.canQuit = true;
		if (currentStoreKidProgressDialog != null) {
			currentStoreKidProgressDialog.Close();
		}
	}

	private void PurchaseSucceeded(string productId) {
		Credit(productId.ToLower(), false);
		UpdateShops();
		CloseProgressDialog();
	}

	private void PurchaseFailed(string productId, string error) {
		Debug.Log("Purchase failed: " + productId + " " + error);
		CloseProgressDialog();
	}

	private void RestoreFinished(List<string> productIds) {
		foreach (string productId in productIds) {
			Credit(productId.ToLower(), true);
		}
		UpdateShops();
	}
}
