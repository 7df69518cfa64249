/*
 * Base for ground generators that draw several material layers over the same ground outline, with
 * subclasses building each layer's mesh. _generateMultipleLayerGeometry walks the layers in order
 * and creates a mesh object for each layer with a material. It folds following material-less
 * layers at the same position into extra UV channels of that mesh, and runs the layer's geometry
 * generators, which widen shared bounds. Collider helpers swap the ground's collider type, and
 * FrameLoad steps through the layer materials over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using Stone;
using UnityEngine;

public abstract class LayeredGenerator<T> : GroundGenerator where T : MatLayer
{
    protected const string materialLayerPrefix = "MaterialLayer_";
    private bool _loaded;

    [Info("Слои материалов", "Слои материалов")]
    public T[] materialLayers;

    protected abstract void _generateDetailedMesh(T materialLayer, MeshFilter meshFilter);
    protected abstract void _generateMultiUVLayer(T materialLayer1, List<T> layers, MeshFilter meshFilter);

    [Info("Позиция физики Z")]
    public float physicalZ = -5f;

    /// <summary>
    /// Only when base initialization succeeds do StartMin and StartMax become the per-axis minimum
    /// and maximum of all layer positions.
    /// </summary>
    public override bool Initialize()
    {
        if(base.Initialize())
        {
            StartMin = new Vector3(float.MaxValue, float.MaxValue);
            StartMax = new Vector3(float.MinValue, float.MinValue);
            for(int i = 0; i < materialLayers.Length; ++i)
            {
                var material = materialLayers[i];
                StartMin = Vector3.Min(StartMin, material.position);
                StartMax = Vector3.Max(StartMax, material.position);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static, so every generator with the same T shares it; it is cleared before each use.
    /// </summary>
    private static readonly List<T> _combinedLayers = new List<T>();

    /// <summary>
    /// Example: layers A (with material), B (no material, same position as A) and C (with material)
    /// give a mesh for A that carries B's UVs, then a mesh for C. A material-less layer that is not
    /// merged gets no mesh but still runs its geometry generators.
    /// </summary>
    protected void _generateMultipleLayerGeometry(Ground ground)
    {
        var gPos = ground.transform.position;
        var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for(int i = 0; i < materialLayers.Length; i++)
        {
            T materialLayer = materialLayers[i];
            Vector3 materialLayerWorldPosition = gPos + materialLayer.position;
            if(materialLayer.material != null)
            {
                var materialLayerObject = GetLayerObject(ground);

                materialLayerObject.transform.position = materialLayerWorldPosition;
                _combinedLayers.Clear();
                int j = i + 1;
                while(j < materialLayers.Length)
                {
                    var layer = materialLayers[j];
                    if(layer.material == null && layer.position == materialLayer.position)
                    {
                        j++;
                        _combinedLayers.Add(layer);
                        // Also moves the outer loop past each merged layer.
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                if(_combinedLayers.Count > 0)
                {
                    _generateMultiUVGameObject(materialLayer, _combinedLayers, materialLayerObject, i);
                }
                else
                {
                    _generateMaterialGameObject(materialLayer, materialLayerObject, i);
                }
            }

            if(materialLayer.geometryGenerators != null)
                foreach(var generator in materialLayer.geometryGenerators)
                    if(generator != null && !generator.IsDisabled)
                        generator.GenerateGeometry(ground, materialLayerWorldPosition + generator.position, ref min, ref max);
        }
        // The bounds are gathered over all layers.
        ground.GeometryEndPoint = max;
    }

    private void _generateMaterialGameObject(T materialLayer, GameObject materialLayerObject, int i)
    {
        var meshFilter = Util.GetOrAddComponent<MeshFilter>(materialLayerObject);

        _generateDetailedMesh(materialLayer, meshFilter);

        var meshRenderer = materialLayerObject.renderer;
        meshRenderer.sharedMaterial = materialLayer.material;
    }

    private void _generateMultiUVGameObject(T materialLayer1, List<T> layers, GameObject materialLayerObject, int i)
    {
        var meshFilter = Util.GetOrAddComponent<MeshFilter>(materialLayerObject);

        _generateMultiUVLayer(materialLayer1, layers, meshFilter);

        var meshRenderer = materialLayerObject.renderer;
        meshRenderer.sharedMaterial = materialLayer1.material;
    }

    /// <summary>
    /// Returns the ground's collider if it is already of type C; otherwise it destroys the existing
    /// one through Util and adds a new C.
    /// </summary>
    protected C _getorAddCollider<C>(MonoBehaviour ground) where C : Collider
    {
        var existCollider = ground.collider;
        var c = existCollider as C;

        if(c)
            return c;

        if(existCollider)
            Util.DestroyGameObject(existCollider);

        return ground.gameObject.AddComponent<C>();
    }

    /// <summary>
    /// Works like _getorAddCollider, but first hands a mesh collider's shared mesh back to Game's
    /// cache.
    /// </summary>
    protected C _getorAddNotMeshCollider<C>(MonoBehaviour ground) where C : Collider
    {
        var existCollider = ground.collider;

        var mc = existCollider as MeshCollider;

        if(mc)
            Game.ReturnMeshToCache(mc.sharedMesh);

        var c = existCollider as C;

        if(c)
            return c;

        if(existCollider)
            Util.DestroyGameObject(existCollider);

        return ground.gameObject.AddComponent<C>();
    }

    /// <summary>
    /// The layer array is shared by reference, not copied.
    /// </summary>
    public override void CopyTo(GroundGenerator groundGenerator)
    {
        base.CopyTo(groundGenerator);

        var sub = (LayeredGenerator<T>)groundGenerator;

        sub.materialLayers = materialLayers;
        sub.physicalZ = physicalZ;
    }

    /// <summary>
    /// Runs at most once per instance, putting each layer's material on the loader cube for one
    /// frame. ForceStop ends the walk early, but the instance still counts as loaded.
    /// </summary>
    public override IEnumerator FrameLoad()
    {
        if(_loaded)
            yield break;

        _loaded = true;

        foreach(var materialLayer in materialLayers)
        {
            if(SequentialFrameLoader.ForceStop)
                break;

            if(materialLayer.material)
                SequentialFrameLoader.LoadCube.renderer.sharedMaterial = materialLayer.material;

            yield return 0;
        }
    }


    /// <summary>
    /// Passes every geometry generator of every layer to callback, including null and disabled
    /// entries.
    /// </summary>
    public override void ProcessGenerators(System.Action<GeometryGenerator> callback)
    {
        foreach(var layer in materialLayers)
            if(layer.geometryGenerators != null)
                foreach(var generator in layer.geometryGenerators)
                    callback(generator);
    }
}

/// <summary>
/// Settings for one material layer. In HillGenerator, height is how far the layer mesh extends
/// below the ground line, and textureSize scales its UVs in world units.
/// </summary>
public class MatLayer
{
    [Info("Материал", "Материал подслоя")]
    public Material material;

    [Info("Сдвиг текстуры", "Сдвиг текстуры земли")]
    public Vector2 UVOffset;

    [Info("Позиция", "Позиция слоя")]
    public Vector3 position;

    [Info("Размер текстуры", "Размер текстуры земли")]
    public Vector2 textureSize = new Vector2(16, 16);

    [Info("Высота", "Высота слоя")]
    public float height = 16;

    public bool DontGenerateUV;


    [Info("Генераторы")]
    public GeometryGenerator[] geometryGenerators;
}
