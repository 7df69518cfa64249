/*
 * Fairing sprite. Airplane adds it only at Fair level 3 or when all parts are shown.
 */
using UnityEngine;

public class Windshield : Part {

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = 0.8533382f;

    [SerializeField]
    float _y = -0.3419104f;

    [SerializeField]
    float _z = -0.0004f;

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetSprite("Sprite Collections/Player/Plane Data/Plane", _size, "plane_fairing_2");
    }
}
