/*
 * Places a pogo piece at fixed offsets and a 345-degree angle, adds a collider with the "Wheel"
 * argument and runs its Pogo2 animation at speed 10.
 */
using UnityEngine;

public class Pogo2 : Part {

    [SerializeField]
    private float _z;
    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = 0.4216385f;
    [SerializeField]
    private float _y = 1.917533f;
    [SerializeField]
    private float _angle = 345.0f;

    public override void Init() {
        SetPos(_x, _y, _z, _angle);
        SetCollider(Vector3.zero, 1.0f, "Wheel", false);
        // The animation speed is the literal 10, not a serialized field, so it cannot be tuned in
        // the inspector.
        SetAnim("Sprite Collections/Player/GyroAnim", _size, 10.0f, "Pogo2");
    }

}
