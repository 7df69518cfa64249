/*
 * Holds the boost shop entries as a ScriptableObject asset; each entry pairs a boost item with a
 * price and a pack size. BuyItem checks the player's balance and charges it through
 * Game.TriggerPlayerChangeThought. Only after a successful charge does it call SetItemBuyed, which
 * adds the pack to the player's stock and raises the purchase event.
 */
using UnityEngine;

public class BoostShopData : ScriptableObject
{
    [System.Serializable]
    public sealed class ShopItem
    {
        public BoostItem boostItem;
        public int cost;
        public int countInPack;

        /// <summary>
        /// This grants the pack without any charge, so outside BuyItem it must only run after
        /// payment has been taken.
        /// </summary>
        public void SetItemBuyed()
        {
            boostItem.ChangePlayerItemsCount(countInPack);
            Game.TriggerPlayerBuyBoost(boostItem.type.ToString(), countInPack);
        }

        // позволяет списать со счета ТЕСТА (он же Мысли на сегодня)
        // или денег того и там и там
        public bool BuyItem(bool medicineShopMode = false)
        {
            if (medicineShopMode)
            {
                // Example: cost 10, thoughts 4, currentGameThoughts 8 gives 12 >= 10, so the
                // purchase can go ahead.
                bool canBuy = GameManager.userData.thoughts + GameManager.userData.currentGameThoughts >= cost;
                if(canBuy)
                {
                    if (GameManager.userData.thoughts >= cost)
                    {
                        Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, -cost);
                    }
                    else
                    {
                        // Continuing the example, the stored 4 are charged with source Shop and
                        // the remaining 6 with source ThoughtObject.
                        int currentGameCost = cost - GameManager.userData.thoughts;
                        Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, -GameManager.userData.thoughts);
                        Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, -currentGameCost);
                    }
                    SetItemBuyed();
                    return true;
                }
            }
            else
            {
                // Outside medicine mode, only the stored thoughts count toward the price.
                if (GameManager.userData.thoughts >= cost)
                {
                    Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.Shop, -cost);
                    SetItemBuyed();
                    return true;
                }
            }
            // When the player cannot afford the item, nothing is charged or granted.
            return false;
        }

    }

    public ShopItem[] shopItems;
}
