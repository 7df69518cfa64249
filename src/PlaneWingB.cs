/*
 * Static back wing sprite. Airplane adds it with PlaneWingF at Wing level 0 or when all parts are
 * shown.
 */
using UnityEngine;

public class PlaneWingB : Part {

    [SerializeField]
    float _z;

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = -0.8413582f;

    [SerializeField]
    float _y = -0.6060171f;

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetSprite("Sprite Collections/Player/Plane Data/Plane", _size, "plane_wing_0_b");
    }
}
