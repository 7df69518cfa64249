/*
 * Base for menu items that fly across the screen. Spawn gives each instance a random speed and
 * copies it to the instance's DynamicEntity when it has one. _setTransform parents the instance to
 * the menu background and places it past the right viewport edge at a random height.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class FlyEntityMenuSpawnItemBase : EntityMenuSpawnItemBase
{
    public bool spawnBefore;
    public bool spawnAfter;
    public float screenEdgeOffset = 20;
    
    public float minY;
    public float maxY;

    public float minScale;
    public float maxScale;

    public float speedMin;
    public float speedMax;
    public Vector3 offsetMin;
    public Vector3 offsetMax;

    internal override MenuSpawnItem.EntityData Spawn()
    {
        var instance = base.Spawn();
        if (!instance.entity)
            return instance;

        instance.speed = Random.Range(speedMin, speedMax);
        var dynamic = instance.entity.GetComponent<DynamicEntity>();
        if (dynamic)
            dynamic.velocity = instance.speed;
        return instance;
    }

    protected override void _setTransform(Transform instanceTransform, Entity prefabEntity)
    {
        var camera = UICamera.mainCamera;

        Vector3 point = camera.WorldToViewportPoint(menuBackgroundManager.transform.position);
        // Viewport point (1, 0.5) is the middle of the right screen edge, taken at the
        // background's depth.
        Vector3 screenPosition = camera.ViewportToWorldPoint(new Vector3(1, 0.5f, point.z));
        Vector3 position = screenPosition;
        position.y += Random.Range(minY, maxY);
        position.z -= 0.001f;

        float scale = Random.Range(minScale, maxScale);
        instanceTransform.parent = menuBackgroundManager.transform;
        Vector3 menuBackgroundScale = menuBackgroundManager.transform.localScale;
        // Dividing x by this ratio cancels a non-uniform background scale. With background scale
        // (2, 1) the ratio is 0.5, so the local x factor is halved and the parent doubles it back
        // to match y.
        float ratio = menuBackgroundScale.y / menuBackgroundScale.x;
        var targetScale = Vector3.Scale(prefabEntity.gameObject.transform.localScale, new Vector3(scale * ratio, scale, scale));
        instanceTransform.localScale = targetScale;
        position.z = menuBackgroundManager.transform.position.z;
        instanceTransform.position = position;

        var offset = new Vector3(Random.Range(offsetMin.x, offsetMax.x), Random.Range(offsetMin.y, offsetMax.y), Random.Range(offsetMin.z, offsetMax.z));
        // Subtracting Bounds.min.x moves the entity's left bound onto the edge point so it starts
        // off screen. For example, min.x of -3 at scale 0.5 and background y 1 shifts the entity
        // 1.5 to the right.
        instanceTransform.localPosition += new Vector3(offset.x - prefabEntity.Bounds.min.x * scale*menuBackgroundScale.y, offset.y, offset.z - 0.001f);
    }
}
