/*
 * Builds and flies the plane vehicle. Set fills the player's shared part-type list, reads upgrade
 * levels through GetGadgetry and attaches the body, tail, nose, wing or turbine and WN parts that
 * match those levels, with PlaneRest as the motor. The four touch callbacks set lift and push
 * vertical velocity up while a touch is held and down while it is not. FixedUpdate sets the
 * forward force from altitude and turns off the turbine trails that FlyOver switched on. The
 * fields flyingOver and flyOverStart link FlyOver to FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class Airplane : Vehicle {

    /// <summary>
    /// Indexes into upgrade, shopUpgrade and maxLevel; count is the number of real upgrades and
    /// sizes those arrays.
    /// </summary>
    public enum Upgrade {
        Wing,
        Fair,
        Wn,
        count
    }

    /// <summary>
    /// Time.time when the last fly-over began; FixedUpdate hides the trails once more than one
    /// second has passed since then.
    /// </summary>
    float flyOverStart;

    /// <summary>
    /// Highest level for each Upgrade, indexed in enum order, so it needs at least count entries;
    /// kid mode puts every upgrade at this level.
    /// </summary>
    public int[] maxLevel = new int[] {
        3, 3, 3
    };

    /// <summary>
    /// Runs only while upgrade or shopUpgrade is null, so levels that are already set stay as they
    /// are on later calls. With neither kid mode nor shop storage plus loadFromShop, both arrays
    /// stay all zeros and Set builds the most basic plane.
    /// </summary>
    private void GetGadgetry() {
        if (upgrade == null || shopUpgrade == null) {
            upgrade = new int[(int)Upgrade.count];
            shopUpgrade = new int[(int)Upgrade.count];
            if (GameManager.isActiveKidMode) {
                for (int i = 0; i < (int)Upgrade.count; i ++) {
                    upgrade[i] = maxLevel[i];
                    shopUpgrade[i] = maxLevel[i];
                }
            } else if (Game.gadgetryStorage != null && player.loadFromShop) {
                VehicleShop.Part[] buyParts = Game.gadgetryStorage.plane.GetBuyParts();
                // Reads one level per upgrade from the shop's bought parts, so buyParts must have
                // at least count entries; an empty slot gives level 0.
                for (int i = 0; i < (int)Upgrade.count; i ++) {
                    switch ((Upgrade)i) {
                        case Upgrade.Fair:
                            upgrade[(int)Upgrade.Wing] = (buyParts[i] == null) ? 0 : buyParts[i].level;
                            break;
                        case Upgrade.Wing:
                            upgrade[(int)Upgrade.Fair] = (buyParts[i] == null) ? 0 : buyParts[i].level;
                            break;
                        case Upgrade.Wn:
                            upgrade[(int)Upgrade.Wn] = (buyParts[i] == null) ? 0 : buyParts[i].level;
                            break;
                    }
                }
                // shopUpgrade takes a copy of the levels just read.
                for (int i = 0; i < (int)Upgrade.count; i ++) {
                    shopUpgrade[i] = upgrade[i];
                }
            }
        }
    }

    /// <summary>
    /// Must run before any touch callback or FixedUpdate, since those use motor, body and param,
    /// which are set here or in LoadParam and base.Set.
    /// </summary>
    public override void Set() {
        if (allParts == null) {
            // The list is built only once per player and then reused, so all planes share it.
            // ListDocParts runs only after the list is complete.
            if (player.planeAllParts == null) {
                player.planeAllParts = new List<string>();
                allParts = player.planeAllParts;
                allParts.Add(typeof(PlaneRest).ToString());
                allParts.Add(typeof(PlaneRotor).ToString());
                allParts.Add(typeof(PlaneNose1).ToString());
                allParts.Add(typeof(PlaneNose2).ToString());
                allParts.Add(typeof(Windshield).ToString());
                allParts.Add(typeof(PlaneTail1).ToString());
                allParts.Add(typeof(PlaneTail2).ToString());
                allParts.Add(typeof(PlaneWN1).ToString());
                allParts.Add(typeof(PlaneWN2).ToString());
                allParts.Add(typeof(PlaneWN3).ToString());
                allParts.Add(typeof(PlaneWN4).ToString());
                allParts.Add(typeof(PlaneWingF).ToString());
                allParts.Add(typeof(PlaneWingB).ToString());
                allParts.Add(typeof(PlaneTurbine1F).ToString());
                allParts.Add(typeof(PlaneTurbine1B).ToString());
                allParts.Add(typeof(PlaneTurbine2F).ToString());
                allParts.Add(typeof(PlaneTurbine2B).ToString());
                allParts.Add(typeof(PlaneTurbine3F).ToString());
                allParts.Add(typeof(PlaneTurbine3B).ToString());
                allParts.Add(typeof(PlaneTraceF).ToString());
                allParts.Add(typeof(PlaneTraceB).ToString());
                ListDocParts();
            } else {
                allParts = player.planeAllParts;
            }
        }

        // LoadParam runs before base.Set, and GetGadgetry runs after it, so the part choice below
        // always sees filled upgrade arrays.
        LoadParam();
        base.Set();

        GetGadgetry();
        // Debug layout: every part is attached at once, and both traces hang from the level-3
        // turbines. No turbine or trail fields are assigned, so FlyOver shows no trail.
        if (player.showAllParts) {
            AddPart<PlaneRest>(ref planeRest, "Plane Rest", this);
            vehi = planeRest;
            AddPart<PlaneRotor>(ref planeRotor, "Plane Rotor", vehi);
            AddPart<PlaneNose1>(ref planeNose1, "Plane Nose 1", vehi);
            AddPart<PlaneNose2>(ref planeNose2, "Plane Nose 2", vehi);
            AddPart<Windshield>(ref windshield, "Windshield", vehi);
            AddPart<PlaneTail1>(ref planeTail1, "Plane Tail 1", vehi);
            AddPart<PlaneTail2>(ref planeTail2, "Plane Tail 2", vehi);
            AddPart<PlaneWN1>(ref planeWN1, "Plane WN 1", vehi);
            AddPart<PlaneWN2>(ref planeWN2, "Plane WN 2", vehi);
            AddPart<PlaneWN3>(ref planeWN3, "Plane WN 3", vehi);
            AddPart<PlaneWN4>(ref planeWN4, "Plane WN 4", vehi);
            AddPart<PlaneWingF>(ref planeWingF, "Plane Wing F", vehi);
            AddPart<PlaneWingB>(ref planeWingB, "Plane Wing B", vehi);
            AddPart<PlaneTurbine1F>(ref planeTurbine1F, "Plane Turbine 1 F", vehi);
            AddPart<PlaneTurbine1B>(ref planeTurbine1B, "Plane Turbine 1 B", vehi);
            AddPart<PlaneTurbine2F>(ref planeTurbine2F, "Plane Turbine 2 F", vehi);
            AddPart<PlaneTurbine2B>(ref planeTurbine2B, "Plane Turbine 2 B", vehi);
            AddPart<PlaneTurbine3F>(ref planeTurbine3F, "Plane Turbine 3 F", vehi);
            AddPart<PlaneTurbine3B>(ref planeTurbine3B, "Plane Turbine 3 B", vehi);
            AddPart<PlaneTraceF>(ref planeTraceF, "Plane Trace F", planeTurbine3F);
            AddPart<PlaneTraceB>(ref planeTraceB, "Plane Trace B", planeTurbine3B);
            AddDoc(vehi);
        } else {
            // Cleared so that Wing level 0, which adds no turbine, leaves no turbine from an
            // earlier build.
            turbineF = null;
            AddPart<PlaneRest>(ref planeRest, "Plane Rest", this);
            vehi = planeRest;
            AddPart<PlaneRotor>(ref planeRotor, "Plane Rotor", vehi);
            // Fair level picks the tail and nose: 0 gives tail 1 and nose 1, 1 gives tail 1 and
            // nose 2, 2 gives tail 2 and nose 2, and 3 adds the windshield. Any other value adds
            // none of these.
            switch (upgrade[(int)Upgrade.Fair]) {
                case 0:
                    AddPart<PlaneTail1>(ref planeTail1, "Plane Tail 1", vehi);
                    AddPart<PlaneNose1>(ref planeNose1, "Plane Nose 1", vehi);
                    break;
                case 1:
                    AddPart<PlaneTail1>(ref planeTail1, "Plane Tail 1", vehi);
                    AddPart<PlaneNose2>(ref planeNose2, "Plane Nose 2", vehi);
                    break;
                case 2:
                    AddPart<PlaneTail2>(ref planeTail2, "Plane Tail 2", vehi);
                    AddPart<PlaneNose2>(ref planeNose2, "Plane Nose 2", vehi);
                    break;
                case 3:
                    AddPart<PlaneTail2>(ref planeTail2, "Plane Tail 2", vehi);
                    AddPart<PlaneNose2>(ref planeNose2, "Plane Nose 2", vehi);
                    AddPart<Windshield>(ref windshield, "Windshield", vehi);
                    break;
            }
            // Wing level 0 gives plain wings. Levels 1 to 3 give the matching front and back
            // turbine, each with a trace part attached to it. The trace is hidden at once and is
            // shown only during a fly-over.
            switch (upgrade[(int)Upgrade.Wing]) {
                case 0:
                    AddPart<PlaneWingF>(ref planeWingF, "Plane Wing F", vehi);
                    AddPart<PlaneWingB>(ref planeWingB, "Plane Wing B", vehi);
                    break;
                case 1:
                    AddPart<PlaneTurbine1F>(ref planeTurbine1F, "Plane Turbine 1 F", vehi);
                    turbineF = planeTurbine1F;
                    AddPart<PlaneTurbine1B>(ref planeTurbine1B, "Plane Turbine 1 B", vehi);
                    turbineB = planeTurbine1B;
                    AddPart<PlaneTraceF>(ref planeTraceF, "Plane Trace F", planeTurbine1F); planeTraceF.gameObject.active = false;
                    turbineTrailF = planeTraceF;
                    AddPart<PlaneTraceB>(ref planeTraceB, "Plane Trace B", planeTurbine1B); planeTraceB.gameObject.active = false;
                    turbineTrailB = planeTraceB;
                    break;
                case 2:
                    AddPart<PlaneTurbine2F>(ref planeTurbine2F, "Plane Turbine 2 F", vehi);
                    turbineF = planeTurbine2F;
                    AddPart<PlaneTurbine2B>(ref planeTurbine2B, "Plane Turbine 2 B", vehi);
                    turbineB = planeTurbine2B;
                    AddPart<PlaneTraceF>(ref planeTraceF, "Plane Trace F", planeTurbine2F); planeTraceF.gameObject.active = false;
                    turbineTrailF = planeTraceF;
                    AddPart<PlaneTraceB>(ref planeTraceB, "Plane Trace B", planeTurbine2B); planeTraceB.gameObject.active = false;
                    turbineTrailB = planeTraceB;
                    break;
                case 3:
                    AddPart<PlaneTurbine3F>(ref planeTurbine3F, "Plane Turbine 3 F", vehi);
                    turbineF = planeTurbine3F;
                    AddPart<PlaneTurbine3B>(ref planeTurbine3B, "Plane Turbine 3 B", vehi);
                    turbineB = planeTurbine3B;
                    AddPart<PlaneTraceF>(ref planeTraceF, "Plane Trace F", planeTurbine3F); planeTraceF.gameObject.active = false;
                    turbineTrailF = planeTraceF;
                    AddPart<PlaneTraceB>(ref planeTraceB, "Plane Trace B", planeTurbine3B); planeTraceB.gameObject.active = false;
                    turbineTrailB = planeTraceB;
                    break;
            }
            // Exactly one WN part is attached, chosen by level 0 to 3.
            switch (upgrade[(int)Upgrade.Wn]) {
                case 0:
                    AddPart<PlaneWN1>(ref planeWN1, "Plane WN 1", vehi);
                    break;
                case 1:
                    AddPart<PlaneWN2>(ref planeWN2, "Plane WN 2", vehi);
                    break;
                case 2:
                    AddPart<PlaneWN3>(ref planeWN3, "Plane WN 3", vehi);
                    break;
                case 3:
                    AddPart<PlaneWN4>(ref planeWN4, "Plane WN 4", vehi);
                    break;
            }
            AddDoc(vehi);
        }
        // PlaneRest is the motor. Lift starts at zero and stays there until the first Touch or
        // Untouch sets it from param.
        motor = vehi;
        main = body;
        motor.liftForce = 0f;
        // The OR keeps any constraints already set and adds a lock on Z rotation.
        player.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;
        player.dying = false;
        // The ambient sound plays only when plane sound data is loaded.
        if (Player.soundData.plane != null) {
            player.PlayCurrentVehicleEmbient();
        }
    }

    /// <summary>
    /// Called when a touch starts. It raises lift to forceOnJump, and if the plane is falling it
    /// first removes a cutOut share of that fall speed. Example: verticalVelocity -10 with cutOut
    /// 0.5 adds +5, then speedOnTouch is added.
    /// </summary>
    public override void Touch(float prevTouchDelta) {
        motor.liftForce  = param.forceOnJump;
        body.clip = (int)Body.State.jump;
        if (!player.cold && !player.frozen) {
            head.clip = (int)Head.State.evil;
        }
        if (verticalVelocity < 0f) {
            AddVerticalVelocity(-verticalVelocity * param.cutOut, false);
        }
        AddVerticalVelocity(param.speedOnTouch, false);
    }

    /// <summary>
    /// Called while a touch is held, and climbing stops adding speed once verticalVelocity reaches
    /// maxUpSpeed.
    /// </summary>
    public override void Touched(float prevTouchDelta, float thisTouchLen) {
        // The happy face shows only when the touch length falls in the 0.05 s window just after
        // tapTime.
        if (thisTouchLen > param.tapTime && thisTouchLen < param.tapTime + 0.05f && !player.cold && !player.frozen) {
            head.clip = (int)Head.State.happy;
        }
        // Linear mode, used when both exponents are zero. Up to timeUp, each call adds upTapSpeed.
        // After that the boost shrinks to zero as the touch lengthens.
        if (param.exponent == 0f && param.exponentDown == 0f) {
            if (verticalVelocity < param.maxUpSpeed) {
                if (thisTouchLen <= param.timeUp) {
                    AddVerticalVelocity(param.upTapSpeed, false);
                } else if (thisTouchLen < param.upSpeed + param.timeUp) {
                    // Example: upSpeed 0.5 and timeUp 0.2 give 0.3 at a 0.4 s touch, and nothing
                    // from 0.7 s on.
                    float upDelta = (param.upSpeed + param.timeUp - thisTouchLen);
                    AddVerticalVelocity(upDelta, false);
                }
            }
        } else {
            if (verticalVelocity < param.maxUpSpeed) {
                // Exponent mode: the boost grows with touch length, capped at maxTimeAcc. Example:
                // exponent 2 at 0.5 s adds 1 unless maxTimeAcc is lower.
                float acc = param.exponent * thisTouchLen;
                if (acc > param.maxTimeAcc) {
                    acc = param.maxTimeAcc;
                }
                AddVerticalVelocity(acc, false);
            }
        }
    }

    /// <summary>
    /// Mirrors Touch. It sets idle lift and removes a cutOutDown share of any upward speed before
    /// adding the downward kick.
    /// </summary>
    public override void Untouch(float prevTouchDelta, float thisTouchLen) {
        motor.liftForce  = param.forceOnIdle;
        body.clip = (int)Body.State.idle;
        if (!player.cold && !player.frozen) {
            head.clip = (int)Head.State.normal;
        }
        if (verticalVelocity > 0f) {
            AddVerticalVelocity(-verticalVelocity * param.cutOutDown, false);
        }
        AddVerticalVelocity(-param.speedOnUntouch, false);
    }

    /// <summary>
    /// Pulls the plane down only while it is airborne and above downHeight, and only until its fall
    /// speed reaches maxDownSpeed. Linear mode uses prevTouchDelta in the same way that Touched
    /// uses the touch length, then falls back to downFreeSpeed.
    /// </summary>
    public override void Untouched(float prevTouchDelta, float freeFlyTime) {
        if (!onGround && altitude > param.downHeight) {
            if (param.exponent == 0f && param.exponentDown == 0f) {
                if (verticalVelocity > -param.maxDownSpeed) {
                    if (prevTouchDelta <= param.timeDown) {
                        AddVerticalVelocity(-param.downTapSpeed, false);
                    } else if (prevTouchDelta < param.downSpeed + param.timeDown) {
                        float downDelta = -(param.downSpeed + param.timeDown - prevTouchDelta);
                        AddVerticalVelocity(downDelta, false);
                    } else {
                        AddVerticalVelocity(-param.downFreeSpeed, false);
                    }
                }
            } else {
                if (verticalVelocity > -param.maxDownSpeed) {
                    // Uses the shorter of freeFlyTime and prevTouchDelta, so the pull down cannot
                    // grow past the shorter span. It is capped at maxDownAcc.
                    float acc = -param.exponentDown * (freeFlyTime < prevTouchDelta ? freeFlyTime : prevTouchDelta);
                    if (acc < -param.maxDownAcc) {
                        acc = -param.maxDownAcc;
                    }
                    AddVerticalVelocity(acc, false);
                }
            }
        }
    }

    void FixedUpdate() {
        // Ends a fly-over after one second and hides whichever trails exist.
        if (flyingOver && Time.time - flyOverStart > 1f) {
            flyingOver = false;
            if (turbineTrailF != null) {
                turbineTrailF.gameObject.active = false;
            }
            if (turbineTrailB != null) {
                turbineTrailB.gameObject.active = false;
            }
        }
        if (boost || slowdown) {
            motor.runForce = 0f;
        } else {
            // Forward force scales with height below zeroVelocityHeight plus 2. Example: with
            // zeroVelocityHeight 10, altitude 5 gives 7 × horizontalAcceleration, altitude 11
            // gives 1 × horizontalSlow, and altitude 15 gives -3 × horizontalSlow, which brakes.
            motor.runForce = (param.zeroVelocityHeight - altitude + 2f) *
                (altitude < param.zeroVelocityHeight ? param.horizontalAcceleration : param.horizontalSlow);
        }
        // While already moving backward, a negative force is replaced by a small forward one, so
        // braking cannot push the plane further back.
        if (horizontalVelocity < 0f && motor.runForce < 0f) {
            motor.runForce = 1f;
        }
    }

    public override void FlyOver() {
        // Triggers when a draw from Random.Range(0, 1) is at most turbineFlyOverChance, so a
        // chance of 1 or more always fires and 0 almost never does. It shows the trails and kicks
        // the plane 25 up and 10 back.
        if (param.turbineFlyOverChance >= UnityEngine.Random.Range(0f, 1f)) {
            flyingOver = true;
            flyOverStart = Time.time;
            if (turbineTrailF != null) {
                turbineTrailF.gameObject.active = true;
            }
            if (turbineTrailB != null) {
                turbineTrailB.gameObject.active = true;
            }
            AddVerticalVelocity(25f, false);
            AddHorizontalVelocity(-10f);
        }
    }
}
