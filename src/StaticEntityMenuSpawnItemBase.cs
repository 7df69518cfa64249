/*
 * Base for static menu items that appear at one of several configured positions. Initialize finds
 * the island background transform and builds a weighted table from positions. _setTransform picks
 * one position, then places, scales and rotates each instance relative to the menu background.
 */
using System;
using Spawners;
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class StaticEntityMenuSpawnItemBase : EntityMenuSpawnItemBase
{
    public bool spawnBefore;
    public bool spawnAfter;
    public float screenEdgeOffset = 20;
    
    public float minScale;
    public float maxScale;

    public Vector3 offsetMin;
    public Vector3 offsetMax;

    public SpawnPositions[] positions;

    private Transform _worldMatrixIsland;
    private Chance _chance;

    /// <summary>
    /// Picked on the first _setTransform after Initialize and reused for every later instance.
    /// </summary>
    private SpawnPositions _nextSpawnPosition;

    public override bool Initialize()
    {
        if (base.Initialize())
        {
            _worldMatrixIsland = menuBackgroundManager.transform.parent.FindChild("StartMenuBackground2dtk");
            _nextSpawnPosition = null;
            SpawnerUtil.CreateChances(ref _chance, positions);
            return true;
        }
        return false;
    }

    protected override void _setTransform(Transform instanceTransform, Entity prefabEntity)
    {

        if (_nextSpawnPosition == null)
        {
            _nextSpawnPosition = SpawnerUtil.GetNextObject(_chance, positions);
        }

        var camera = UICamera.mainCamera;
        Vector3 position;
        // Screen positions are viewport coordinates taken at the background's depth, while Island
        // positions are local points of the island transform.
        if (_nextSpawnPosition.relativeSpace == RelativeTo.Screen)
        {
            var point = camera.WorldToViewportPoint(menuBackgroundManager.transform.position);
            var screenPosition = camera.ViewportToWorldPoint(new Vector3(_nextSpawnPosition.position.x, _nextSpawnPosition.position.y, point.z));
            
            position = screenPosition;
        }
        else
        {
            position = _worldMatrixIsland.TransformPoint(new Vector3(_nextSpawnPosition.position.x, _nextSpawnPosition.position.y, 0));
        }
        position.z -= 0.001f;

        float scale = Random.Range(minScale, maxScale);
        instanceTransform.parent = menuBackgroundManager.transform;
        Vector3 menuBackgroundScale = menuBackgroundManager.transform.localScale;
        // Example: background scale (2, 1) gives a ratio of 0.5, so scale 0.8 becomes a local
        // factor of (0.4, 0.8). The parent's x of 2 brings x back to 0.8, so the instance keeps
        // its proportions.
        float ratio = menuBackgroundScale.y / menuBackgroundScale.x;
        var prefabTransform = prefabEntity.gameObject.transform;
        var targetScale = Vector3.Scale(prefabTransform.localScale, new Vector3(scale * ratio, scale, scale));
        instanceTransform.localScale = targetScale;
        position.z = menuBackgroundManager.transform.position.z;
        instanceTransform.position = position;
        
        instanceTransform.localRotation = prefabTransform.localRotation;

        var offset = new Vector3(Random.Range(offsetMin.x, offsetMax.x), Random.Range(offsetMin.y, offsetMax.y), Random.Range(offsetMin.z, offsetMax.z));
        instanceTransform.localPosition += new Vector3(offset.x, offset.y, offset.z - 0.001f);
        
        // The configured angle is applied last, around world z, on top of the prefab's own local
        // rotation.
        instanceTransform.Rotate(0f, 0f, _nextSpawnPosition.angle, Space.World);
    }

    [Serializable]
    public sealed class SpawnPositions : IChanced
    {
        public Vector3 position;
        public float angle;
        public int chance;
        public RelativeTo relativeSpace;

        /// <summary>
        /// Weight read by the chance table built in Initialize.
        /// </summary>
        public int Chance { get { return chance; } }
    }

    public enum RelativeTo
    {
        Screen,
        Island
    }
}
