/*
 * Asset type whose subclasses report a length for generated ground.
 */
using UnityEngine;

public abstract class GroundGeneratorData : ScriptableObject
{
    public abstract float Length
    {
        get;
    }
}
