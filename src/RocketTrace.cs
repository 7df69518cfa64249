/*
 * Animated "Trace" frame from the rocket animation set, placed far behind its parent part.
 */
using UnityEngine;

public class RocketTrace : Part {

    [SerializeField]
    float _z;

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = -14.10519f;

    [SerializeField]
    float _y = -1.332449f;

    [SerializeField]
    float _animSpeed = 6f;

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetAnim("Sprite Collections/Player/RocketAnim", _size, _animSpeed, new string[] { "Trace" });
    }
}
