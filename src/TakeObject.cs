/*
 * Base pickup that is taken when the player comes within takeRadius of a point three units below
 * it. UpdateChild checks this on each update until the object is taken. OnObjectTaken then raises
 * the take event, tells the owning TakeObjectCluster and calls Hide, which plays a pooled take
 * effect and hides the visual. Show makes the object takeable again, and Deactivate returns the
 * effect to the pool.
 */
using UnityEngine;
using Stone;

public class TakeObject : Entity, ITakeEntity {
    public int count = 1;

    public float takeRadius = 2.0f;

    public GameObject takeEffect;
    public GameObject takeObject;
    private GameObjectContainer _takeEffectInstance;
    protected ResourcePool<GameObjectContainer> _takeEffectPool;
    public TakeObjectCluster takeObjectCluster;
    
    private bool _isTaken;
    public bool IsTaken {
        get { return _isTaken; }
    }
    
    protected virtual void OnObjectTaken() {
        Game.TriggerPlayerTakeObject(this);
        if (takeObjectCluster != null) {
            takeObjectCluster.ChildTaken(this);
        }
        Hide();
    }
    
    readonly Vector3 _playerDelta = new Vector3(0.0f, 3.0f, 0.0f);

    #region Protected/Private Methoth
    
    private tk2dAnimatedSprite _animatedSprite;
    public override void Awake() {
        base.Awake();
        _animatedSprite = GetComponent<tk2dAnimatedSprite>();
        // The pool is fetched by the takeEffect prefab; its factory instantiates the prefab and
        // caches the particle emitters for Hide.
        _takeEffectPool = StaticPrefabPoolResource.Get<GameObjectContainer>(takeEffect, delegate() {
            GameObject go = Stone.Util.Instantiate<GameObject>(takeEffect);
            return new GameObjectContainer { GameObject = go, Emitters = go.GetComponentsInChildren<ParticleEmitter>() };
        });
    }

    private float _squareRadius;
    private Vector3 _positionPlusDelta;
    

    internal override void ActivateAsChild() {
        base.ActivateAsChild();
        _positionPlusDelta = transform.position - _playerDelta;
        // The squared radius is computed once, so the per-update check avoids a square root.
        _squareRadius = takeRadius * takeRadius;
        _isTaken = false;
        takeObjectCluster = Stone.Util.GetParentComponent<TakeObjectCluster>(this);
    }

    internal override void Deactivate() {
        if (_takeEffectInstance != null) {
            _takeEffectPool.Return(_takeEffectInstance);
            Game.ReturnEffectToCache(_takeEffectInstance);
            _takeEffectInstance = null;
        }
        base.Deactivate();
    }
    
    internal override void UpdateChild() {
        base.UpdateChild();
        if (!_isTaken && _checkTake()) {
            OnObjectTaken();
        }
    }

    /// <summary>
    /// Example: takeRadius 2 gives 4, and a player 1.5 units from the point gives 2.25 &lt; 4, so
    /// the object is taken.
    /// </summary>
    protected virtual bool _checkTake() {
        _positionPlusDelta = transform.position - _playerDelta;
        return (_positionPlusDelta - Game.player.transform.position).sqrMagnitude < _squareRadius;
    }

    #endregion

    #region Public API

    public void Hide() {
        _isTaken = true;
        _takeEffectInstance = _takeEffectPool.Get();
        _takeEffectInstance.GameObject.transform.parent = transform;
        _takeEffectInstance.GameObject.transform.position = transform.position;
        // The effect is parented to this object so it follows it, and it stays held until
        // Deactivate returns it.
        _takeEffectInstance.GameObject.SetActiveRecursively(true);
        Util.CallEmitForEmmiters(_takeEffectInstance.Emitters);
        if (takeObject) {
            takeObject.SetActiveRecursively(false);
        }
    }

    public virtual void Show() {
        // Without a takeObject this returns before clearing _isTaken.
        if (!takeObject) {
            return;
        }
        _isTaken = false;
        if (_animatedSprite != null) {
            int framesCount = _animatedSprite.anim.clips[_animatedSprite.clipId].frames.Length;
            // The int overload of Random.Range excludes the upper bound, so the index is always a
            // valid frame.
            int randomIndex = Random.Range(0, framesCount);
            _animatedSprite.PlayFromFrame(randomIndex);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        Show();
    }
    #endregion
}
