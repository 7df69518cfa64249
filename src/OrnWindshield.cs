/*
 * Init places the windshield at its serialized offsets with zero rotation and gives SetSprite the
 * Orni collection and "orn_fairing_2".
 */
using UnityEngine;

public class OrnWindshield : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = 1.202911f;
    [SerializeField] float _y = 0.6105061f;
    [SerializeField] float _z = -0.0004f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Orni Data/Orni", _size, "orn_fairing_2");
    }
}
