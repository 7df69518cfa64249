/*
 * Runs the animated main-menu background. It spawns items on timers from weighted groups, moves
 * them across the GUI camera's view, splashes them into the water, lifts bonus objects off the top
 * of the screen, and expires effects. AwakeAfterGameManager prepares the splash caches and spawn
 * items, and it must run before EnableAfterGameManager, which reads _waterCrashesAndScale.
 * Enabling lowers gravity, shrinks the splashes onto the GUI layer and schedules the first spawn
 * of each group whose conditions pass. Update then advances four lists every frame. OnDisable
 * restores gravity, splash scale and layers, and returns every live object.
 */
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;
using Stone;
using Spawners;

[AddComponentMenu("AroundTheWorld/Ground/MenuBackgroundManager")]
public class MenuBackgroundManager : MonoBehaviour {

    /// <summary>
    /// Layer given to each splash object and its children while the menu runs; OnDisable puts them
    /// back on layer 0.
    /// </summary>
    public const int GUILayer = 9;

    public static MenuBackgroundManager instance;

    public ConditionalEntityData[] entities;

    public float waterScreenY;

    [NonSerialized]
    internal static bool CanBeAwaken;

    /// <summary>
    /// Set by the first EnableAfterGameManager call, after which OnEnable re-enables directly. It
    /// is static, so it is shared by every instance.
    /// </summary>
    [NonSerialized]
    internal static bool CanBeEnabled;

    /// <summary>
    /// One spawn group: _chance picks one of its items, which is spawned once _elapsedTime exceeds
    /// _targetTime.
    /// </summary>
    [Serializable]
    public sealed class ConditionalEntityData {

        public Condition[] conditions;

        public MenuSpawnItem[] entities;

        internal MenuSpawnItem _nextEntityData;

        internal int _lastIndex;

        internal Chance _chance;

        internal float _elapsedTime;
        internal float _targetTime;

        /// <summary>
        /// The conditions are OR-ed: an empty array or any single passing condition allows
        /// spawning.
        /// </summary>
        public bool CanSpawn() {
            if (conditions.Length == 0) {
                return true;
            }

            for (int i = 0; i < conditions.Length; i++) {
                if (conditions[i].Check()) {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Groups that could spawn when enabled; Update drops a group once CanSpawn fails after one of
    /// its spawns.
    /// </summary>
    private readonly List<ConditionalEntityData> _activeSpawns = new List<ConditionalEntityData>();
    /// <summary>
    /// Entries are read into locals and stored back after changes (_active[i] = entityData), so
    /// edits to a local alone are lost.
    /// </summary>
    private readonly List<MenuSpawnItem.EntityData> _active = new List<MenuSpawnItem.EntityData>();
    private readonly List<MenuSpawnItem.EffectData> _activeEffects = new List<MenuSpawnItem.EffectData>();
    private readonly List<MenuSpawnItem.EntityData> _activeBonusObjects = new List<MenuSpawnItem.EntityData>();

    /// <summary>
    /// Pairs each splash cache with its scale from before EnableAfterGameManager shrank it to 0.05,
    /// so OnDisable can restore it.
    /// </summary>
    private Pair<Player.CacheData, Vector3>[] _waterCrashesAndScale;
    /// <summary>
    /// Cycles through the thought clips, wrapping at their count.
    /// </summary>
    private int _thoughtSoundIndex;

    public void OnEnable() {
        if (CanBeEnabled) {
            EnableAfterGameManager();
        }
    }

    internal void AwakeAfterGameManager() {
        Game.CreateCacheObjects();

        _waterCrashesAndScale = new Pair<Player.CacheData, Vector3>[Player.waterCrashes.Length];

        for (int i = 0; i < _waterCrashesAndScale.Length; i++) {
            var cache = Player.waterCrashes[i];
            Player.ActivateConstantGameObject(cache, true);
            // The scale is captured here, before enabling overwrites it.
            _waterCrashesAndScale[i] = new Pair<Player.CacheData, Vector3>() {A = cache, B = cache.GameObject.transform.localScale};
        }


        foreach (var entityData in entities) {
            // Clears any choice left from an earlier run; EnableAfterGameManager fills it for
            // groups that can spawn.
            entityData._nextEntityData = null;

            foreach (var menuSpawnItem in entityData.entities) {
                menuSpawnItem.menuBackgroundManager = this;
                menuSpawnItem.Initialize();
            }

            foreach (var condition in entityData.conditions) {
                if (condition is IGameManagerActivatable) {
                    ((IGameManagerActivatable) condition).Initialize();
                }
            }
        }
    }

    internal void EnableAfterGameManager() {
        CanBeEnabled = true;

        // Lower than the -9.81 that OnDisable restores, so physical items fall slowly in the menu.
        Physics.gravity = new Vector3(0f, -2.3f, 0f);

        foreach (Pair<Player.CacheData, Vector3> v in _waterCrashesAndScale) {
            GameObject gameObject = v.A.GameObject;

            gameObject.ProcessWithChildren(g => g.layer = GUILayer);
            gameObject.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        }

        _activeSpawns.Clear();

        var entityDatas = entities;
        for (int i = 0; i < entityDatas.Length; i++) {
            var entityData = entityDatas[i];
            entityData._targetTime = 0f;
            entityData._elapsedTime = 0f;
            // -1 matches no roll, so a group's first pick is never rerolled.
            entityData._lastIndex = -1;
            if (entityData.CanSpawn()) {
                _activeSpawns.Add(entityData);
                Spawners.SpawnerUtil.ActivateSpawner(ref entityData._chance, entityData.entities);
                entityData._nextEntityData = _getNextObject(entityData.entities, entityData._chance, ref entityData._lastIndex);
                // For example, timeGap 2 and timeDelta 1 give a first spawn between 2 and 3
                // seconds after enabling.
                entityData._targetTime = entityData._nextEntityData.timeGap + Random.Range(0f, entityData._nextEntityData.timeDelta);
            }
        }
    }


    public void Update() {
        Camera guiCamera = UICamera.mainCamera;

        for (int i = 0; i < _activeSpawns.Count; i++) {
            ConditionalEntityData conditional = _activeSpawns[i];
            conditional._elapsedTime += Time.deltaTime;

            if (conditional._elapsedTime > conditional._targetTime) {
                MenuSpawnItem.EntityData entityData = conditional._nextEntityData.Spawn();
                // Spawn may return data without an entity; only entries with one are tracked for
                // movement.
                if (entityData.entity) {
                    _active.Add(entityData);
                }

                if (conditional.CanSpawn()) {
                    conditional._nextEntityData = _getNextObject(conditional.entities, conditional._chance, ref conditional._lastIndex);
                    float targetTime = conditional._nextEntityData.timeGap + Random.Range(0f, conditional._nextEntityData.timeDelta);

                    if (entityData.entity || conditional.entities.Length == 1) {
                        if (targetTime == 0f) {
                            targetTime = 4f;
                        }

                        // Carries the overshoot into the next interval: elapsed 3.2 against target
                        // 3 leaves 0.2 already counted toward the new target. A zero target is
                        // replaced by 4 seconds.
                        conditional._elapsedTime -= conditional._targetTime;
                        conditional._targetTime = targetTime; //timeGap + timeDelta
                    }
                    else {
                        conditional._targetTime = targetTime - conditional._targetTime; //timeGap
                    }
                }
                else {
                    // Stepping i back keeps the group that shifts into slot i from being skipped.
                    _activeSpawns.RemoveAt(i);
                    i--;
                }
            }
        }

        // Walks backwards, so removing index i leaves the lower, still unvisited indices in place.
        for (int i = _active.Count - 1; i >= 0; i--) {
            MenuSpawnItem.EntityData entityData = _active[i];

            // Viewport coordinates run from 0 to 1 across the GUI camera, so waterScreenY is a
            // fraction of screen height.
            var pos = guiCamera.WorldToViewportPoint(entityData.entity.transform.position);
            //                   crash into water
            if (pos.y < waterScreenY && !entityData.crashed) {
                // Every splash is the Big one, so Player.waterCrashes needs at least three items.
                Player.CacheData waterCrashCache = _waterCrashesAndScale[(int)Player.CrushSize.Big].A;
                // One shared splash object is moved to each crash, so a new crash restarts it at
                // the new spot.
                GameObject gameObjectWaterCrash = waterCrashCache.GameObject;

                waterCrashCache.SetActive(true);

                if (!GameManager.isMuteSound) {
                    gameObject.PlayClipOnce(Player.soundData.water, Player.soundData.waterVolume);
                }

                Vector3 v = entityData.entity.transform.position;
                v.z = -0.01f;
                gameObjectWaterCrash.transform.position = v;
                foreach (var animation in waterCrashCache.animations) {
                    animation.Play();
                }

                // Marks the entity so it splashes only once while it stays below the water line.
                entityData.crashed = true;
                _active[i] = entityData;
            }

            //                   failed on screen 
            if (pos.x < -0.2f || pos.y < -0.2f) {
                // Removes entities 0.2 viewport units past the left or bottom edge; this check
                // does not remove those leaving right or top.
                _deactiveGameObject(entityData);
                _active.SwapRemove(i);
                continue;
            }

            // Entities marked physical, for example after a click, are not moved here.
            if (!entityData.isPhysical) {
                entityData.entity.transform.Translate(entityData.speed*Time.deltaTime, 0f, 0f);
            }
        }

        for (int i = _activeEffects.Count - 1; i >= 0; i--) {
            MenuSpawnItem.EffectData menuEffect = _activeEffects[i];
            menuEffect.DeactivateTime -= Time.deltaTime;

            // When DeactivateTime runs out, the effect goes back to its pool, is hidden and is
            // dropped from the list.
            if (menuEffect.DeactivateTime <= 0f) {
                menuEffect.ResourcePool.Return(menuEffect.GameObjectContainer);
                menuEffect.GameObjectContainer.GameObject.SetActiveRecursively(false);
               _activeEffects.SwapRemove(i);
                continue;
            }

            // -1000 is a marker that emission already stopped. With DeactivateTime 3 and
            // StopEmitTime 1, the emitters stop when 1 second remains and the effect is removed at
            // 0.
            if (menuEffect.DeactivateTime <= menuEffect.StopEmitTime && menuEffect.StopEmitTime > -1000f) {
                menuEffect.StopEmitTime = -1000f;
                menuEffect.GameObjectContainer.Emitters.SetEmitForEmmiters(false);
            }

            _activeEffects[i] = menuEffect;
        }


        for (int i = _activeBonusObjects.Count - 1; i >= 0; i--) {
            MenuSpawnItem.EntityData entity = _activeBonusObjects[i];
            var position = guiCamera.WorldToViewportPoint(entity.entity.transform.position);

            // Above 0.9 of screen height, the next thought clip plays once per object.
            if (position.y > 0.9f && !entity.soundPlayed) {
                entity.soundPlayed = true;
                if (!GameManager.isMuteSound) {
                    gameObject.PlayClipOnce(Player.soundData.thought[_thoughtSoundIndex], Player.soundData.thoughtsVolume[_thoughtSoundIndex]);

                    _thoughtSoundIndex++;
                    _thoughtSoundIndex %= Player.soundData.thought.Length;
                }
            }

            // Once past the top edge, the MoveYAnimation disabled in AddBonusObject is turned back
            // on before the object returns to its cache.
            if (position.y > 1.01f) {
                MoveYAnimation moveAnimation = entity.entity.GetComponent<MoveYAnimation>();
                if (moveAnimation) {
                    moveAnimation.enabled = true;
                }

                _deactiveGameObject(entity);
                _activeBonusObjects.SwapRemove(i);
            }
            else {
                if (!entity.isPhysical) {
                    // Sways sideways by sin(time*20)*0.01 and rises at a speed that grows by
                    // acceleration each second.
                    entity.entity.transform.Translate(Mathf.Sin(Time.time*20)*0.01f, entity.speed*Time.deltaTime, 0f);
                    entity.speed += entity.acceleration*Time.deltaTime;
                }

                _activeBonusObjects[i] = entity;
            }
        }
    }

    internal void AddActiveEffect(MenuSpawnItem.EffectData effectData) {
        _activeEffects.Add(effectData);
    }

    internal void AddBonusObject(MenuSpawnItem.EntityData bonusData) {
        bonusData.entity.StartAnimations();

        MoveYAnimation moveAnimation = bonusData.entity.GetComponent<MoveYAnimation>();
        if (moveAnimation) {
            moveAnimation.enabled = false;
        }

        _activeBonusObjects.Add(bonusData);
    }

    /// <summary>
    /// The object must be in _active: FindIndex gives -1 otherwise, and indexing the list with -1
    /// throws.
    /// </summary>
    internal int GetDataForItem(GameObject gameObject, out MenuSpawnItem.EntityData data) {
        int index = _active.FindIndex(p => p.entity.gameObject == gameObject);
        data = _active[index];

        return index;
    }

    internal void SetDataForItem(int index, ref MenuSpawnItem.EntityData entityData) {
        _active[index] = entityData;
    }

    /// <summary>
    /// Undoes spawn-time changes: it removes a rigidbody or collider only if the spawn added it,
    /// restores the sphere radius and drops the UIButtonMessage. It also resets layers, returns the
    /// entity to its cache and resets rotation and scale to the prefab's.
    /// </summary>
    private void _deactiveGameObject(MenuSpawnItem.EntityData entityData) {
        Entity entity = entityData.entity;
        GameObject gameObject = entity.gameObject;
        if (entityData.addedRigidBody) {
            var r = gameObject.GetComponent<Rigidbody>();
            if (r) {
                r.DestroyGameObject();
            }
        }

        if (entityData.addedCollider) {
            var c = gameObject.GetComponent<Collider>();
            if (c) {
                c.DestroyGameObject();
            }
        }

        var collider = gameObject.GetComponent<SphereCollider>();
        if (collider) {
            collider.radius = entityData.colliderSize;
        }

        var buttonMessage = gameObject.GetComponent<UIButtonMessage>();
        if (buttonMessage) {
            buttonMessage.DestroyGameObject();
        }

        gameObject.ProcessWithChildren(g => g.layer = 0);


        entity.ReturnEntityToCache();
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.localScale = entity.Prefab.transform.localScale;
    }

    /// <summary>
    /// Only the first click counts. It stops horizontal motion, marks the entity physical and
    /// stores that in _active before handing the click to the item's own handler.
    /// </summary>
    public void OnEntityClicked(GameObject gameObject) {
        MenuSpawnItem.EntityData entityData;
        int index = GetDataForItem(gameObject, out entityData);

        if (entityData.isClicked) {
            return;
        }

        entityData.isClicked = true;
        entityData.speed = 0f;
        entityData.isPhysical = true;

        SetDataForItem(index, ref entityData);

        entityData._EntityData.OnEntityClicked(gameObject);
    }

    /// <summary>
    /// Rerolls only once, so a repeat remains possible: last 2, roll 2, reroll 2 returns item 2
    /// again.
    /// </summary>
    private static MenuSpawnItem _getNextObject(MenuSpawnItem[] entities, Chance chance, ref int lastIndex) {
        var index = chance.RollUnity();
        if (index == lastIndex) {
            index = chance.RollUnity();
        }

        lastIndex = index;
        return entities[index];
    }

    /// <summary>
    /// Reverses EnableAfterGameManager and clears all live lists; splash and effect objects already
    /// destroyed are skipped.
    /// </summary>
    private void OnDisable() {
        // Restore in case of leave main menu scene
        Physics.gravity = new Vector3(0f, -9.81f, 0f);

        foreach (var v in _waterCrashesAndScale) {
            GameObject gameObject = v.A.GameObject;
            if (gameObject) {
                gameObject.transform.localScale = v.B;
                gameObject.ProcessWithChildren(g => g.layer = 0);
            }
        }

        for (int i = 0; i < _active.Count; i++) {
            MenuSpawnItem.EntityData entityData = _active[i];
            _deactiveGameObject(entityData);
        }

        _active.Clear();

        for (int i = 0; i < _activeBonusObjects.Count; i++) {
            MenuSpawnItem.EntityData entityData = _activeBonusObjects[i];
            _deactiveGameObject(entityData);
        }

        _activeBonusObjects.Clear();

        for (int i = 0; i < _activeEffects.Count; i++) {
            MenuSpawnItem.EffectData menuEffect = _activeEffects[i];

            if (!menuEffect.GameObjectContainer.GameObject) {
                continue;
            }

            menuEffect.ResourcePool.Return(menuEffect.GameObjectContainer);
            menuEffect.GameObjectContainer.Emitters.SetEmitForEmmiters(false);
            menuEffect.GameObjectContainer.GameObject.SetActiveRecursively(false);
        }

        _activeEffects.Clear();
    }
}
