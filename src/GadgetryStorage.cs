/*
 * Totals, across the four vehicle shops, how many next upgrades the given cash could pay for;
 * activation does nothing here.
 */
using UnityEngine;

public class GadgetryStorage : BaseGameLogicManager
{
    public VehicleShop gyro;
    public VehicleShop orni;
    public VehicleShop hover;
    public VehicleShop plane;

    public override void Activate()
    {
    }

    /// <summary>
    /// All four shop references must be assigned, because each one is called without a null check.
    /// </summary>
    public int Check4AvaibleUpgrades(int playerCash)
    {
        int total = 0;
        total += gyro.Check4AvaibleUpgrades(playerCash);
        total += orni.Check4AvaibleUpgrades(playerCash);
        total += hover.Check4AvaibleUpgrades(playerCash);
        total += plane.Check4AvaibleUpgrades(playerCash);
        return total;
    }
}
