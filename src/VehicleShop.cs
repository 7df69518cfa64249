/*
 * Describes one vehicle's upgrade parts as a tree: each part lists child indices into parts, and
 * parts[0] is the root. Each part's equipped flag is saved to a JSON file named after the vehicle
 * type. OnEnable loads that file, and SaveToJson must be called explicitly to store changes.
 * GetUnbuyParts walks down from the root through equipped parts to find the next unequipped ones,
 * and Check4AvaibleUpgrades counts those the player can afford. GetBuyParts picks the
 * highest-level equipped part for each slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;

public class VehicleShop : ScriptableObject
{
    [Serializable]
    public sealed class Part
    {
        /// <summary>
        /// GetBuyParts subtracts the first member of each vehicle's group to get a slot index, so
        /// the order of these members matters. Flyer is 0 to 2, Gyro 3 to 9, Orn 10 to 11 and Hover
        /// 12 to 14.
        /// </summary>
        public enum partType
        {
            None = -1,
            Flyer_fairing,
            Flyer_wing,
            Flyer_wn,
            Gyro_wheels,
            Gyro_skis,
            Gyro_pogo,
            Gyro_box,
            Gyro_attractor,
            Gyro_propeller,
            Gyro_birdthrower,
            Orn_wing,
            Orn_fairing,
            Hover_turbine,
            Hover_wing,
            Hover_ram
        }

        public string partTitle;
        public int partId;
        public string spriteName;
        public int cost;
        public partType type;
        public bool isEquip;
        public int level;
        public string iconName;
        /// <summary>
        /// These are indices into the owning shop's parts array.
        /// </summary>
        public int[] children;
    }

    public Part[] parts;
    public string nameVehicle;
    public Player.VehicleType vehicleType;

    public bool IsEquipPart(Part curPart)
    {
         return curPart.isEquip;

    }

    public int GetBuyPartsCount()
    {
        int count = 0;
        foreach (var p in parts)
        {
            if (p.isEquip)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// An unequipped part returns only itself, and its children are not visited. An equipped part
    /// returns everything its children return, and an equipped leaf returns nothing. Example: root
    /// equipped with children 1 and 2; part 1 equipped with unequipped child 3; part 2 unequipped.
    /// The result is [3, 2].
    /// </summary>
    public Stone.Array<Part> GetUnbuyParts(Part curPart)
    {
        var a = new Stone.Array<Part>(16);
        if(!IsEquipPart(curPart))
        {            
            a.Add(curPart);
        }
        else
        {
            if(curPart.children.Length > 0)
            {
                foreach (var i in curPart.children)
                {
                    Part p = parts[i];
                    var partResult = GetUnbuyParts(p);
                    if (partResult.Count > 0)
                    {
                        for (int resCount = 0; resCount < partResult.Count; resCount++)
                        {
                            Part b = partResult.Items[resCount];
                            a.Add(b);
                        }
                    }
                }               
            }           
        }
        return a;
    }

    /// <summary>
    /// Returns null when there are no parts, so callers must check, as Check4AvaibleUpgrades does.
    /// </summary>
    public Stone.Array<Part> GetUnbuyParts()
    {
        if (parts.Length > 0)
        {
            return GetUnbuyParts(parts[0]);           
        }
        return null;
    }

    /// <summary>
    /// The slot count depends on the vehicle type. Any other type returns null.
    /// </summary>
    public Part[] GetBuyParts()
    {
        Part[] buyParts = null;
        switch(vehicleType)
        {
            case Player.VehicleType.Gyro: 
            {
                buyParts = new Part[7];
                break;
            }
            case Player.VehicleType.Hover: 
            {
                buyParts = new Part[3];
                break;
            }
            case Player.VehicleType.Orni: 
            {
                buyParts = new Part[2];
                break;
            }
            case Player.VehicleType.Airplane: 
            {
                buyParts = new Part[3];
                break;
            }
        }
        
        if (buyParts != null)
        {
            foreach (var p in parts)
            {
                if (IsEquipPart(p))
                {
                    // Example for Gyro: Gyro_box is 6, minus Gyro_wheels 3, gives slot 3. Airplane
                    // parts keep their raw value 0 to 2.
                    int index = (int)p.type;
                    switch (vehicleType)
                    {
                        case Player.VehicleType.Gyro: { index -= (int)Part.partType.Gyro_wheels; break; }
                        case Player.VehicleType.Hover: { index -= (int)Part.partType.Hover_turbine; break; }
                        case Player.VehicleType.Orni: { index -= (int)Part.partType.Orn_wing; break; }
                        case Player.VehicleType.Airplane: break;
                    }
                    if (buyParts[index] == null)
                    {
                        buyParts[index] = p;
                    }
                    else
                    {
                        // Among equipped parts in the same slot, the higher level wins; on a tie
                        // the first one found stays.
                        if (buyParts[index].level < p.level)
                        {
                            buyParts[index] = p;
                        }
                    }
                }
            }
        }

        return buyParts;
    }

    /// <summary>
    /// Each upgrade is checked against the cash on its own, not added up. With cash 100 and next
    /// upgrades costing 60 and 80, this returns 2 even though buying both would cost 140.
    /// </summary>
    public int Check4AvaibleUpgrades(int playerCash)
    {
        Stone.Array<Part> unbuyParts = GetUnbuyParts();
        int count = 0;
        if (unbuyParts == null)
        {
            return count;
        }
        for (int i = 0, icount = unbuyParts.Count; i < icount; i++)
        {
            Part p = unbuyParts.Items[i];
            if (p != null)
            {
                if (p.isEquip == false && p.cost <= playerCash)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Also returns true when there are no parts at all.
    /// </summary>
    public bool IsFullUpgrade()
    {
        foreach (var p in parts)
        {
            if(!p.isEquip)
            {
                return false;
            }
        }
        return true;
    }

    private string GetFolderPath()
    {
        return string.Format("{0}/VehicleShop", GameManager.GetDataPath());
    }

    private string GetFilePath()
    {
        // Gives one file per vehicle type, for example <data path>/VehicleShop/Gyro.json.
        return string.Format("{0}/{1}.json", GetFolderPath(), vehicleType.ToString());
    }

    public void SaveToJson()
    {
        if (!Directory.Exists(GetFolderPath()))
        {
            Directory.CreateDirectory(GetFolderPath());
        }
        var javaScriptObject = new System.Collections.Generic.Dictionary<string, object>();
        // Only the equipped flags are stored, matched to parts by position, so reordering parts
        // would move saved states onto different parts.
        bool[] boolData = new bool[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            Part p = parts[i];
            boolData[i] = p.isEquip;
        }
        javaScriptObject.Add("partsData", boolData);
        var json = JsonMapper.ToJson(javaScriptObject);
        // Replaces any earlier save for this vehicle type.
        File.WriteAllText(GetFilePath(), json);
    }

    public void LoadFromJson()
    {
        if (File.Exists(GetFilePath()))
        {
            var json = File.ReadAllText(GetFilePath());
            var javaScriptObject = JsonMapper.ToObject(json);
            // Saved entries beyond the end of parts are ignored; with fewer, the remaining parts
            // keep their current state.
            for (int i = 0; i < javaScriptObject["partsData"].Count && i < parts.Length; i++)
            {
                bool isEdip = (bool)javaScriptObject["partsData"][i];
                parts[i].isEquip = isEdip;
            }
        }
        else
        {
            // With no saved file, every part starts unequipped.
            foreach (var p in parts)
            {
                p.isEquip = false;
            }
        }
    }

    /// <summary>
    /// Unity calls OnEnable when the asset loads, so saved equip state is restored before the shop
    /// is used.
    /// </summary>
    void OnEnable()
    {
        LoadFromJson();
    }
}
