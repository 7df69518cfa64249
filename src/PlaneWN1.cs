/*
 * Places the first WN sprite, which Airplane adds at Wn level 0. All four WN parts share this
 * position.
 */
using UnityEngine;

public class PlaneWN1 : Part {

    [SerializeField]
    float _z;

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = 2.775236f;

    [SerializeField]
    float _y = -0.9474773f;

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetSprite("Sprite Collections/Player/Plane Data/Plane", _size, "plane_wn_0");
    }
}
