/*
 * Init places the wing at its serialized offsets with zero rotation and gives SetSprite the Hover
 * collection and "hover_wings_1".
 */
using UnityEngine;

public class Wing1 : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -0.571394f;
    [SerializeField] float _y = -3.332575f;
    [SerializeField] float _z = -0.0001f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Hover Data/Hover", _size, "hover_wings_1");
    }
}
