/*
 * Spawns copies of the flying obstacle the player last hit into the menu background and rewards
 * clicks on them. The collision handler records the obstacle and the time for the base class.
 * Spawn adds button components so a click reaches OnEntityClicked. That handler randomizes throw
 * values, looks up a click effect for the prefab, destroys the obstacle with an optional bonus
 * object, and grants clickReward.
 */
using Stone;
using UnityEngine;

public class LastFlyDeathMenuSpawnItem : LastOFlybstDeathMenuSpawnItem
{
    public GameObject bonusObject;

    public MenuSpawnItem.clickEffect[] clickEffects;

    public float colliderScale = 1f;

    public float bonusObjectScale = 0.1f;

    public float horizontalVelocityMinCoef = 4;

    public float horizontalVelocityMaxCoef = 4;

    public float verticalVelocityMinCoef = 2;

    public float verticalVelocityMaxCoef = 6;

    public float angularVelocityMinCoef = 30;

    public float angularVelocityMaxCoef = 40;

    public int clickReward = 10;
	
    public override bool Initialize()
    {
        if (base.Initialize())
        {
            Game.PlayerFlyObstacleCollision += Game_PlayerFlyObstacleCollision;
            return true;
        }

        return false;
    }

    private void Game_PlayerFlyObstacleCollision(BaseObstacle flyObstacle)
    {
        _collisionTime = Time.time;
        // The cast gives null for obstacles that are not FlyObstacle, so the next Activate has no
        // prefab and nothing spawns.
        _lastObstacle = flyObstacle as FlyObstacle;
    }
	
	internal override void OnEntityClicked(GameObject gameObject)
    {
        var obstacle = gameObject.GetComponent<BaseObstacle>();
        if (obstacle)
        {
			// Every range is drawn anew per click. With the defaults, horizontal is always 4,
			// vertical falls in 2..6 and z spin in 30..40, while x and y spin stay 1.
			Vector2 velocityMultiplicator = new Vector2(
			UnityEngine.Random.Range(horizontalVelocityMinCoef, horizontalVelocityMaxCoef),
			UnityEngine.Random.Range(verticalVelocityMinCoef, verticalVelocityMaxCoef));
			Vector3 angularVelocity = new Vector3(1, 1, UnityEngine.Random.Range(angularVelocityMinCoef, angularVelocityMaxCoef));

            var entity = gameObject.GetComponent<Entity>();

            // The effect is matched by the clicked entity's prefab. With no match or no effect
            // prefab, the pool is null and _destroyObstacle skips the effect.
            var clickEffect = clickEffects.FirstOrDefault(e => e.prefab == entity.Prefab);

            var clickEffectPool = clickEffect != null && clickEffect.effect
                   ? StaticPrefabPoolResource.Get(clickEffect.effect, () =>
                   {
                       var go = Util.Instantiate(clickEffect.effect);
                       return new GameObjectContainer
                       {
                           GameObject = go,
                           Emitters = go.GetComponentsInChildren<ParticleEmitter>()
                       };
                   })
                   : null;

            _destroyObstacle(obstacle, clickEffectPool, ref velocityMultiplicator, ref angularVelocity, bonusObject, bonusObjectScale);

            Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, clickReward);
        }
    }
	
	internal override MenuSpawnItem.EntityData Spawn()
    {
        var ed = base.Spawn();
        // A null entity means the base had nothing to spawn, so no button components are added.
        if (ed.entity == null)
        {
            return ed;
        }
		
        _createButtonComponents(ref ed, colliderScale);

        return ed;
    }
}
