/*
 * Runs the end-of-level sequence when the player enters this island's trigger. It fixes rise and
 * fall targets around the child named "island" and calls the player's Win, then FixedUpdate steers
 * the player's vehicle on a timer measured from winStart. Along that timeline it spawns a seagull,
 * switches from the rise target to the fall target at ten seconds and plays the fall sound.
 * Obstacle-collision handlers are attached in Activate and detached in Deactivate, and they play
 * crash effects for the player.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Ground/GameOverIsland")]
public class GameOverIsland : Entity {
    public float FinishPositionX;

    public float birdTime;
    public float birdSpeed;
    public bool birdTumble;

    public Vector3 islandUpTarget;
    public Vector3 islandDownTarget;
    public Vector3 birdPos;

    bool winFall = false, winNoFirework = false;

    Vector3 downTarget;
    Vector3 upTarget;
    Vector3 winTarget;
    float winStart;
    float _worldFinishX;

    private Vector3 cv;

    bool _win = false;

    /// <summary>
    /// Clears all four win flags so a reused island starts over, then subscribes to the collision
    /// events.
    /// </summary>
    internal override void Activate() {
        winFall = false;
        winNoFirework = false;
        _winBird = false;
        _win = false;
        Game.PlayerFlyObstacleCollision += PlayerFlyObstacleCollision;
        Game.PlayerGroundObstacleCollision += PlayerGroundObstacleCollision;
        base.Activate();
    }


    /// <summary>
    /// Reacts only after the player has won. When birdTumble is set, the tumble spin is scaled by
    /// the player's current horizontal velocity.
    /// </summary>
    private void PlayerFlyObstacleCollision(BaseObstacle obj) {
        Player p = Game.player;
        if (p.win) {
            p.PlayEffect(Player.crushEffectInAirWithoutLoseVehicle, obj.gameObject);
            p.PlayClipOnce(Player.soundData.hero_crash, Player.soundData.hero_crashVolume);
            if (birdTumble) {
                p.tumbleRotateSpeed = p.param.tumbleRotateSpeed * p.horizontalVelocity;
                p.tumbling = true;
            }
        }
    }
    
    private void PlayerGroundObstacleCollision(BaseObstacle obj) {
        Player p = Game.player;
        p.PlayClipOnce(Player.soundData.hero_crash, Player.soundData.hero_crashVolume);
    }
    
    internal override void Deactivate()
    {
        Game.PlayerFlyObstacleCollision -= PlayerFlyObstacleCollision;
        Game.PlayerGroundObstacleCollision -= PlayerGroundObstacleCollision;
        base.Deactivate();
    }

    bool _winBird = false;
    /// <summary>
    /// The !win check makes this fire once per win. The targets are offsets from the island child's
    /// world position at entry time, and the sequence starts by rising toward upTarget.
    /// </summary>
    void OnTriggerEnter(Collider col) {
        Player p = Game.player;
        if (col.tag == "Player" && !Game.player.win) {
            _winBird = false;
            _win = true;

            Vector3 islandPos = transform.FindChild("island").position;
            downTarget = islandPos + islandDownTarget;
            upTarget = islandPos + islandUpTarget;
            winTarget = upTarget;
            winStart = Time.time;
            p.Win(islandPos);
        }
    }

    void FixedUpdate() {
        Player p = Game.player;
        if (_win) {
            if (p.vehicleType == Player.VehicleType.Gyro) {
                (((Gyro)p.vehicle)).RetractChassis();
            }

            if (p.vehicleType != Player.VehicleType.Rocket) {

                if (!winNoFirework && Time.time - winStart > 6) {
                    winNoFirework = true;
                }

                // _winBird is set inside _addWinBird, so the seagull is spawned once, whether
                // birdTime or the ten-second fall comes first.
                if (!_winBird && Time.time - winStart > birdTime) {
                    _addWinBird();
                }

                if (!winFall && Time.time - winStart > 10) {
                    winFall = true;
                    if (!_winBird) {
                        _addWinBird();
                    }

                    winTarget = downTarget;
                    if (p.vehicleType == Player.VehicleType.Gyro) {
                        (((Gyro)p.vehicle)).RetractChassis();
                    }
                    p.vehicle.body.clip = 4; 
                    p.vehicle.head.clip = 4;
                    p.PlayClipOnce(Player.soundData.finalFall, Player.soundData.finalFallVolume);
                } 

                // Only the velocity that SmoothDamp writes into cv is used; the player is moved by
                // setting or nudging the vehicle velocities.
                Vector3.SmoothDamp(p.transform.position, winTarget, ref cv, 0.1f, 30);
                if (winTarget == upTarget) {
                    p.vehicle.SetVerticalVelocity(cv.y * 3);
                    p.vehicle.SetHorizontalVelocity(cv.x);
                } else {
                    // After the switch to downTarget, each velocity changes by 0.15 per step, and
                    // only when it is more than 1 away from cv. Example: vertical 5 against cv.y 2
                    // becomes 4.85.
                    float speed = 0.15f;
                    if (p.vehicle.verticalVelocity > cv.y + 1) {
                        p.vehicle.AddVerticalVelocity(-speed, false);
                    }
                    if (p.vehicle.verticalVelocity < cv.y - 1) {
                        p.vehicle.AddVerticalVelocity(speed, false);
                    }
                    if (p.vehicle.horizontalVelocity > cv.x + 1) {
                        p.vehicle.AddHorizontalVelocity(-speed);
                    }
                    if (p.vehicle.horizontalVelocity < cv.x - 1) {
                        p.vehicle.AddHorizontalVelocity(speed);
                    }
                }
            }

        }
    }

    private void _addWinBird() {
        _winBird = true;
        GameObject go = (GameObject)Resources.Load(@"Prefabs/Levels/Sea/ob_fly_seagull");
        DynamicEntity de = (DynamicEntity)Game.instance.AddPrefabToPlayLayer(go, upTarget + birdPos);
        de.velocity = -birdSpeed;
    }
}
