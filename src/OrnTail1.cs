/*
 * Init places the tail at its serialized offsets, with z defaulting to 0, and gives SetSprite the
 * Orni collection and "orn_fairing_3".
 */
using UnityEngine;

public class OrnTail1 : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -3.857132f;
    [SerializeField] float _y = 0.5586615f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Orni Data/Orni", _size, "orn_fairing_3");
    }
}
