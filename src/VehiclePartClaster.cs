/*
 * Holds the part that a clicked price cloud stands for.
 */
using UnityEngine;

public class VehiclePartClaster : MonoBehaviour {

    public VehicleShop.Part part;

}
