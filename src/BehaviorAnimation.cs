/*
 * Base class for components that animate their own Transform: Play raises the playing flag and
 * calls Restart, disabling clears the flag, and subclasses supply Reset and UpdateAnimation.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class BehaviorAnimation : MonoBehaviour
{

    protected bool _isPlaying;
    protected Transform _transform;

    public bool IsPlaying
    {
        get { return _isPlaying; }
        set { _isPlaying = value; }
    }

    public virtual void Awake()
    {
        // Cached in Awake, so it stays null until Awake has run.
        _transform = transform;
    }

    protected virtual void OnEnable() { }

    public virtual void Play()
    {
        _isPlaying = true;
        Restart();
    }

    protected virtual void OnDisable()
    {
        // OnEnable does not resume playback, so re-enabling needs another Play.
        _isPlaying = false;
    }

    [ContextMenu("Restart")]
    public virtual void Restart() { }
    public abstract void Reset();

    public abstract void UpdateAnimation();
}
