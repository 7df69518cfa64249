/*
 * Groups gear pickups and decides, once the player has passed them, whether collecting them
 * changes the player's vehicle. Children are cached in Awake, then activated and scanned for their
 * largest x in ActivateAsChild. UpdateEntity updates them and evaluates the cluster once the
 * player is five units beyond that x. Any vehicle change reported by Game marks the cluster done
 * and hides its remaining gears, so the cluster is not evaluated afterwards.
 */
using UnityEngine;
using Stone;

[AddComponentMenu("AroundTheWorld/GameObjects/Gears/GearCluster")]
public sealed class GearCluster : Entity, ITakeEntity {
    private const float tutorialTipDeltaDistance = 30.0f;

    public enum GearType {
        SilverGear,
        GoldGear
    }

    private bool _isTaken = false;
    public GearType type = GearType.SilverGear;
    private float _complitXPosition = 0;
    private TakeObject[] _takeObjects;
    public float addVelocity = 10.0f;
    
    #region Protected/Private Methoth

    protected override void _cacheAnimations() {
        _animations = GetComponents<BehaviorAnimation>();
    }

    public override void Awake() {
        base.Awake();
        _takeObjects = gameObject.GetComponentsInChildren<TakeObject>();
    }

    internal override void ActivateAsChild() {
        base.ActivateAsChild();
        _isTaken = false;
        // Starts at 0, so the evaluation point is never left of x = 5, even if every child lies at
        // negative x.
        _complitXPosition = 0;
        foreach (TakeObject child in _takeObjects) {
            child.ActivateAsChild();
            if (_complitXPosition < child.transform.position.x) _complitXPosition = child.transform.position.x;
        }
        Game.PlayerChangeVehicle += GamePlayerChangeVehicle;
    }


    private void GamePlayerChangeVehicle(Player.VehicleType oldVehicle, Player.VehicleType newVehicle) {
        _isTaken = true;
        foreach (Transform child in transform) {
            TakeObject childObj = child.gameObject.GetComponent<TakeObject>();
            if (childObj)
                childObj.Hide();
        }
    }

    internal override void Deactivate() {
        foreach (TakeObject child in _takeObjects) {
            child.Deactivate();
        }
        Game.PlayerChangeVehicle -= GamePlayerChangeVehicle;
        base.Deactivate();
    }

    /// <summary>
    /// True when the player is within 30 units; 900 is 30 squared and is compared with the squared
    /// distance.
    /// </summary>
    internal bool CheckTutorial() {
        return (900 > (transform.position - Game.player.transform.position).sqrMagnitude);

    }

    #endregion

    #region Public API

    internal override bool UpdateEntity() {
        bool ret = base.UpdateEntity();
        foreach (TakeObject child in _takeObjects) {
            child.UpdateChild();
        }
        if (!_isTaken && ((_complitXPosition + 5) < Game.player.transform.position.x)) {
            // Set before counting so the result is reported only once per activation.
            _isTaken = true;
            int counter = 0;
            int count = _takeObjects.Length;
            foreach (TakeObject item in _takeObjects) {
                if (item.IsTaken) counter++;
            }
            // No event fires when no gear was taken or the cluster has no gears.
            if (counter == 0 || count == 0) return ret;
            // A vehicle change needs every gear taken and the player in a normal state; otherwise
            // the else branch reports a failed assembly. Example: 3 of 5 taken gives
            // TriggerPlayerChangeFlyMachine(false) and then TriggerPlayerTakeIdeaClaster(false,
            // 3).
            if (counter == count && !Game.player.frozen && !Game.player.tumbling && !Game.player.dying && !Game.player.halfRocket) {
                Player.PlayChangeVehicleAnimation();
                switch (type) {
                    case GearType.SilverGear:
                        Game.TriggerPlayerChangeFlyMachine(true);
                        Game.player.vehicleType = GameManager.GetNewVehicleType(Game.player.vehicleType, true);
                    break;
                    case GearType.GoldGear:
                        Game.TriggerPlayerAssemblyRocket();
                        Game.player.vehicleType = Player.VehicleType.Rocket;
                    break;
                }
                Game.player.PlayClipOnce(Player.soundData.assemblyVehicle, Player.soundData.assemblyVehicleVolume);
                
                Game.player.SetHorizontalVelocity(Game.player.vehicle.param.maxVelocity + addVelocity);
            } else {
                Game.TriggerPlayerChangeFlyMachine(false);
            }
            Game.TriggerPlayerTakeIdeaClaster(counter == count, counter);
        }
        return ret;
    }
    
    #endregion

    private void Destroy() {
        Game.PlayerChangeVehicle -= GamePlayerChangeVehicle;
    }

    private void OnDestroy() {
        Destroy();
    }

}
