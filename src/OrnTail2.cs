/*
 * Init places the part at its serialized offsets, with z defaulting to 0, and gives SetSprite
 * "orn_solarbattery_3" from the Orni collection.
 */
using UnityEngine;

public class OrnTail2 : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -5.931357f;
    [SerializeField] float _y = 1.011389f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Orni Data/Orni", _size, "orn_solarbattery_3");
    }
}
