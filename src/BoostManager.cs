/*
 * Builds a lookup of boost items from the shop data, indexed by each item's BoostType. It also
 * stores each known type in a static field so other code can reach a boost without holding this
 * manager. Activate runs the base activation and then this setup, so the table and the static
 * fields are only filled after activation.
 */
using UnityEngine;

public class BoostManager : BaseGameLogicManager
{
    public BoostShopData boostShopData;
    public BoostItem[] boostTypes;

    public static BoostItem doublePepper;
    public static BoostItem halfRocket;
    public static BoostItem medicine;
    public static BoostItem medicineChest;
    public static BoostItem lightingConductor;
    public static BoostItem armor;
    public static BoostItem flavorEnhancer;

    public void InitBoostManager()
    {
        // The array gets one slot per type below max, so each item's type must be below max. Types
        // with no shop entry stay null.
        boostTypes = new BoostItem[(int)BoostItem.BoostType.max];
        foreach (var boostShopItem in boostShopData.shopItems)
        {
            // If two shop entries share a type, the later one overwrites the earlier one, both
            // here and in the static field.
            boostTypes[(int)boostShopItem.boostItem.type] = boostShopItem.boostItem;
            // The static fields are not cleared first, so a type missing from the shop data keeps
            // whatever value an earlier call assigned.
            switch (boostShopItem.boostItem.type)
            {
                case BoostItem.BoostType.FlavorEnhancer: flavorEnhancer = boostShopItem.boostItem; break;
                case BoostItem.BoostType.Armor: armor = boostShopItem.boostItem; break;
                case BoostItem.BoostType.DoublePepper: doublePepper = boostShopItem.boostItem; break;
                case BoostItem.BoostType.HalfRocket: halfRocket = boostShopItem.boostItem; break;
                case BoostItem.BoostType.LightingConductor: lightingConductor = boostShopItem.boostItem; break;
                case BoostItem.BoostType.Medicine: medicine = boostShopItem.boostItem; break;
                case BoostItem.BoostType.MedicineChest: medicineChest = boostShopItem.boostItem; break;
            }
        }
    }

    public override void Activate()
    {
        base.Activate();
        InitBoostManager();
    }
}
