/*
 * Init places the ram at offsets shared with Ram1 and Ram2, with z defaulting to 0, and uses the
 * "hover_ram_3" sprite.
 */
using UnityEngine;

public class Ram3 : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = 2.867558f;
    [SerializeField] float _y = -0.5749807f;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Hover Data/Hover", _size, "hover_ram_3");
    }
}
