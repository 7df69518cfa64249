/*
 * Serialized asset that pairs a part name with its Part.Param and a Vehicle.Param modifier, kept
 * as a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleParam : ScriptableObject {

    public List<Pair> partParam;

    [System.Serializable]
    public class Pair {
        public string name;
        public Part.Param param;
        public Vehicle.Param modifier;

        public Pair(string name_, Part.Param param_, Vehicle.Param modifier_) {
            name = name_;
            param = param_;
            modifier = modifier_;
        }
    }
}
