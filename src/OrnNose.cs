/*
 * Init places the nose at its serialized offsets with zero rotation and gives SetSprite the Orni
 * collection and "orn_fairing_1".
 */
using UnityEngine;

public class OrnNose : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = 1.204109f;
    [SerializeField] float _y = -0.4173708f;
    [SerializeField] float _z = -0.0003f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Orni Data/Orni", _size, "orn_fairing_1");
    }
}
