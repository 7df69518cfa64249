/*
 * Shared base for ground spawners: a position offset and a weighted chance table.
 */
using Stone;
using UnityEngine;

public abstract class GroundSpawnerBase : StaticSpawner
{
    [Info("Смещение объектов")] 
    public Vector3 Offset = Vector3.zero;
    
    protected Chance _chance;
}
