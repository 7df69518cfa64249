/*
 * A thought pickup that a Gyro with a positive attractor radius pulls toward a point five units
 * right of and three units above the player, before the base take check runs. Taking it grants
 * thoughts, tripled when the multyIdea purchase is bought. It can also swap its sprite's material
 * for an additive tint driven by TakeObjectCluster.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/TakeObjects/ThoughtObject")]
public sealed class ThoughtObject : TakeObject {
    public float takeVelocity = 300.0f;
    private Vector3 _curVelocity;
    readonly Vector3 _targetDelta = new Vector3(5.0f,3.0f,0.0f);
    
    public override void Awake() {
        base.Awake();
        if (!_lastTakeObjectTintedMaterial) _lastTakeObjectTintedMaterial = new Material(Resources.Load("Shaders/BlendTextureRMaskColorAdditive") as Shader);
    }

    internal override void UpdateChild() {
        // The attraction runs before base.UpdateChild, so the take check uses the moved position.
        if (Game.player.vehicleType == Player.VehicleType.Gyro && Game.player.vehicle.param.attractorRadius > 0 && (transform.position - Game.player.transform.position - _targetDelta).sqrMagnitude < Game.player.vehicle.param.attractorRadius * Game.player.vehicle.param.attractorRadius) {
            StopAnimations();
            transform.position = Vector3.SmoothDamp(transform.position, Game.player.transform.position + _targetDelta, ref _curVelocity, 0.1f, takeVelocity, Time.deltaTime);
        }
        base.UpdateChild();
    }

    public override void Show() {
        base.Show();
        // Clears SmoothDamp's velocity so an object that is shown again does not resume an old
        // pull.
        _curVelocity = new Vector3(0, 0, 0);
    }

    #region Protected/Private Methoth
    protected override void OnObjectTaken() {
		ResetTint();
		base.OnObjectTaken();
        // Example: count 1 gives 3 thoughts when the purchase is bought, otherwise 1.
        int cnt = GameManager.realMoneyShopManager.multyIdea.type.isBuy ? count * 3 : count;
		Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, cnt);
    }
    /// <summary>
    /// Static, so every ThoughtObject writes to the same tint material.
    /// </summary>
    static Material _lastTakeObjectTintedMaterial;

    private Material _originalMaterial;
    MeshRenderer _thoughtRenderer;
    
    public void StartTintColor() {
        _lastTakeObjectTintedMaterial = Resource.GetMaterialBlendTextureColorAdditive();
        tk2dSprite thoughtSprite = takeObject.GetComponent<tk2dSprite>();
        // Falls back to a child named Thought. If neither has a sprite, nothing is swapped and
        // ResetTint has nothing to undo.
        if (!thoughtSprite) {
            Transform thoughtTransform = takeObject.transform.Find("Thought");
            if (!thoughtTransform) return;
            thoughtSprite = thoughtTransform.GetComponent<tk2dSprite>();
            if (!thoughtSprite) return;
        }
        _thoughtRenderer = thoughtSprite.gameObject.GetComponent<MeshRenderer>();
        _lastTakeObjectTintedMaterial.mainTexture = _thoughtRenderer.sharedMaterial.mainTexture; 
        _originalMaterial = _thoughtRenderer.sharedMaterial;
        _lastTakeObjectTintedMaterial.SetTexture("_AlphaTex", _thoughtRenderer.sharedMaterial.GetTexture("_AlphaTex")); 
        // default(Color) is all zeros, so the tint starts with no added colour.
        _lastTakeObjectTintedMaterial.SetColor("_Color", default(Color));
        _thoughtRenderer.sharedMaterial = _lastTakeObjectTintedMaterial;
    }

    public void TintColor(ref Color additiveColor) {
        _lastTakeObjectTintedMaterial.SetColor("_Color", additiveColor);
    }

    public void ResetTint() {
        // _originalMaterial is set only when StartTintColor completes, so this restores only a
        // swap that actually happened.
        if (_originalMaterial) {
            Resource.ReturnMAterialBlendTextureColorAdditive(_lastTakeObjectTintedMaterial);
            _thoughtRenderer.sharedMaterial = _originalMaterial;
            _originalMaterial = null;
        }
    }

    public void EndTintColor() {
        
    }
    #endregion
}
