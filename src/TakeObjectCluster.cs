/*
 * Manages a row of pickups as one set: it activates and updates its children, counts takes and
 * reports the outcome through Game.TriggerPlayerTakeThoughtCluster. While every child so far has
 * been taken, each take plays a rising sound and tints and grows the last-added child to show
 * progress. If the player passes a child in list order while the take count is behind, the set can
 * no longer complete and its partial count is reported. The children list is cleared on
 * Deactivate, or when the base update returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using Stone;

[AddComponentMenu("AroundTheWorld/GameObjects/TakeObjects/TakeObjectCluster")]
public sealed class TakeObjectCluster : Entity, ITakeEntity {
    private readonly List<TakeObject> _children = new List<TakeObject>();

    #region Protected/Private Methoth

    protected override void _cacheAnimations() {
        _animations = GetComponents<BehaviorAnimation>();
    }

    internal void AddChild(TakeObject takeObject) {
        _children.Add(takeObject);
        // When this component is disabled, the child waits in the list for Activate to activate it
        // with the rest.
        if (enabled) _addChild(takeObject);
    }

    #endregion

    private bool _isTaken = false;
    private float _complitXPosition = 0;
    internal int _takenCount = 0;
    
    internal override void Activate() {
        _lastThought = null;
        _canComplete = true;
        _lastPassedThoughtIndex = -1;
        RefreshRenderers = true;
        base.Activate();
        _takenCount = 0;
        _isTaken = false;
        _complitXPosition = 0;
        for (int i = 0; i < _children.Count; i++) {
            _addChild(_children[i]);
        }
    }

    float initialScale;

    Transform _lastObjectTransform;

    private void _addChild(TakeObject takeObject) {
        takeObject.ActivateAsChild();
        // The last child added becomes the tinted and scaled one, and its x scale is the base for
        // its growth.
        _lastObjectTransform = takeObject.transform;
        initialScale = _lastObjectTransform.localScale.x; 
        if (_complitXPosition < _lastObjectTransform.position.x) {
            _complitXPosition = _lastObjectTransform.position.x;
        }
    }

    public Color lastObjectAdditiveColor;
    public float lastObjectMaxScale = 1;
    protected internal override void _calculateRenderBounds() {
        base._calculateRenderBounds();
        for (int i = 0; i < _children.Count; i++) {
            TakeObject child = _children[i];
            child._calculateRenderBounds();
            Bounds.Encapsulate(child.Bounds);
        }
    }

    internal override void Deactivate() {
        ResetTint();
        for (int i = 0; i < _children.Count; i++) {
            TakeObject child = _children[i];
            child.Deactivate();
            child.ReturnEntityToCache();
        }
        _children.Clear();
        base.Deactivate();
    }
    
    #region Public API
    
    internal override bool UpdateEntity() {
        bool ret = base.UpdateEntity();
        if (ret) {
            for (int i = 0; i < _children.Count; i++) {
                _children[i].UpdateChild();
            }
        } else {
            for (int i = 0; i < _children.Count; i++) {
                _children[i].ReturnEntityToCache();
            }
            _children.Clear();
        }
        if (_canComplete && !_isTaken) {
            int nextThoughtIndex = _lastPassedThoughtIndex + 1;
            if (nextThoughtIndex < _children.Count) {
                if (_children[nextThoughtIndex].transform.position.x < Game.player.transform.position.x) {
                    _lastPassedThoughtIndex = nextThoughtIndex;
                    // Fails when the count is not past the passed index. Example: with 3 children,
                    // passing index 1 with one take (1 <= 1) reports (1, 3).
                    if (_takenCount <= nextThoughtIndex) {
                        _canComplete = false;
                        ResetTint();
                        Game.TriggerPlayerTakeThoughtCluster(_takenCount, _children.Count);
                    }
                }
            }
        }
        return ret;
    }
    
    /// <summary>
    /// Uses the count after it is incremented. Example: with 4 children and 5 sounds, the first
    /// take gives 0.25 × 4 = 1 and the fourth gives index 4.
    /// </summary>
    private int _getNextThoughtSoundIndex() { return (int)(((float)_takenCount / (float)_children.Count) * (Player.soundData.thought.Length - 1)); }
    
    public void ChildTaken(TakeObject takeObject) {
        _takenCount++;
        if (_canComplete) {
            int thoughtSoundIndex = _getNextThoughtSoundIndex();
            Game.player.PlayClipOnce(Player.soundData.thought[thoughtSoundIndex], Player.soundData.thoughtsVolume[thoughtSoundIndex]);
            float f = ((float)_takenCount / (float)_children.Count);
            if (_takenCount == 1) {
                _lastThought = _lastObjectTransform.gameObject.GetComponent<ThoughtObject>();
                _lastThought.StartTintColor();
            }
            if (_lastThought) {

            Color _additionalColor = lastObjectAdditiveColor * f;
                _lastThought.TintColor(ref _additionalColor);
                // Scale runs from initialScale to lastObjectMaxScale × initialScale. Example:
                // initial 1, max 2 and half taken give 1.5.
                float _scale = initialScale + ((lastObjectMaxScale * initialScale) - initialScale) * f;
                _lastObjectTransform.localScale = new Vector3(_scale, _scale, _scale);
            }
        } else {
            // After a failure, every take plays the first thought sound.
            Game.player.PlayClipOnce(Player.soundData.thought[0], Player.soundData.thoughtsVolume[0]);
        }
        // Reaching the full count reports completion whether or not _canComplete is still set.
        if (_takenCount == _children.Count) {
            _isTaken = true;
            Game.TriggerPlayerTakeThoughtCluster(_takenCount, _children.Count);
            Game.player.PlayClipOnce(Player.soundData.takeIdiaCluster, Player.soundData.takeIdiaClusterVolume);
            ResetTint();
        }
    }
    
    #endregion
    private ThoughtObject _lastThought;
    private bool _canComplete;
    private int _lastPassedThoughtIndex;

    public void ResetTint() {
        if (_lastThought) {
            _lastThought.ResetTint();
            // Puts the scale back to initialScale as well as restoring the material.
            _lastThought.transform.localScale = new Vector3(initialScale, initialScale, initialScale);
            _lastThought = null;
        }
    }
}
