/*
 * Animated level-3 front turbine that carries a collider. Airplane uses it as turbineF at Wing
 * level 3 and attaches PlaneTraceF to it.
 */
using UnityEngine;

public class PlaneTurbine3F : Part {

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = -2.470325f;

    [SerializeField]
    float _y = -1.895184f;

    [SerializeField]
    float _z = -0.0001f;

    [SerializeField]
    float _animSpeed = 16f;

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetAnim("Sprite Collections/Player/PlaneAnim", _size, _animSpeed, new string[] { "Turbine3F" } );
        SetCollider(Vector3.zero, 1f, "Hover", false);
    }
}
