/*
 * Base MonoBehaviour holding a version number and an empty, overridable Activate hook.
 */
using UnityEngine;

public class BaseGameLogicManager : MonoBehaviour
{
    public float version = 0.1f;

    public virtual void Activate()
    {
    }
}
