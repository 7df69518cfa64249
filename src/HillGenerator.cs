/*
 * Builds a ground strip as smooth hills. GenerateKeyData, or RestoreKeyData from saved
 * HillGeneratorData, fills a list of key points. GenerateGeometry then expands each pair of
 * neighbouring key points into a half-cosine curve of short segments, and the base class turns
 * those detailed points into one mesh per material layer. GetGroundPositionAndNormalAt and
 * IterateKeyPoints read the key points, while IterateGroundPoints and GenerateMeshCollider read
 * the detailed points, so geometry must be generated before those two. GetGeneratedData saves the
 * key points for a later restore, and Clone, CopyTo and ReturnToCache move instances through a
 * pool.
 */
using System.Collections.Generic;
using Stone;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Info("Генератор холмов", "Генерирует гладкие холмы")]
public sealed class HillGenerator : LayeredGenerator<HillGenerator.MaterialLayer>
{
    /// <summary>
    /// Chooses how GenerateKeyData picks each key point's height; values without their own case
    /// there, PureRandom and LastPointOfFirstSector, use the default offset from the starting
    /// height.
    /// </summary>
    public enum GeneratingStyle
    {
        PureRandom,
        HeightConstrained,
        ScreenConstrained,
        LastPointOfFirstSector

    }

    public static int instanceCount;

    /// <summary>
    /// Added to every height in the default style, and in HeightConstrained when no named layer is
    /// found.
    /// </summary>
    [Info("Уклон сегмента", "Изменения уклона сегмента в метрах. \nПри значении 10 конечная каждая следующая точка сегмента будет выше начальной примерно 10 метров плюс минус случайное значение.\nЭтот параметр задаём общий тренд холмов.")]
    public float deltaIncline;

    /// <summary>
    /// Name of a sibling layer, looked up under the parent of this ground's layer; only the
    /// HeightConstrained style reads the layer it finds.
    /// </summary>
    [Info("Привязка к уровню", "Привязывает высоту к уровню с заданным именем. Параметр deltaIncline игнорируется.")]
    public string constrainedToLayer;

    /// <summary>
    /// Base height for HeightConstrained when the named layer is not found.
    /// </summary>
    [Info("Привязка к высоте", "Привязывает к высоте. Параметр deltaIncline игнорируется.")]
    public float constrainedHeight;

    [Info("Стиль генерации", "Привязывает высоту к уровню с заданным именем. Параметр deltaIncline игнорируется.")]
    public GeneratingStyle generatingStyle;

    public enum UVMappingStyle
    {
        Distortion,
        Absolute
    }

    /// <summary>
    /// The X step between key points is drawn from minDeltaX to minDeltaX + maxDeltaX, so the
    /// defaults give steps of 60 to 160.
    /// </summary>
    [Info("Сдвиг по длине (мин)", "Минимальное расстояние между точками")]
    public float minDeltaX = 60f;
    [Info("Сдвиг по длине (макс)", "Максимальное расстояние между точками")]
    public float maxDeltaX = 100f;

    /// <summary>
    /// In the default and HeightConstrained styles, height changes are drawn from minDeltaY to
    /// minDeltaY + maxDeltaY, so the defaults give 5 to 15; ScreenConstrained uses the difference
    /// of the two instead.
    /// </summary>
    [Info("Сдвиг по высоте (мин)", "На какое минимальное значение изменится вертикальная позиция следующей точки")]
    public float minDeltaY = 5f;
    [Info("Сдвиг по высоте (макс)", "На какое максимуальное значение изменится вертикальная позиция следующей точки")]
    public float maxDeltaY = 10f;

    /// <summary>
    /// Target width of a detailed segment; each span between key points is split into the smallest
    /// whole number of segments no wider than this.
    /// </summary>
    [Info("Ширина сегмента", "Ширина геометрического сегмента земли")]
    public float terrainSegmentsWidth = 3f;

    [System.Serializable]
    public sealed class MaterialLayer : MatLayer
    {
        /// <summary>
        /// Distortion maps V across the layer's thickness, while Absolute maps it from world
        /// height; see _generateUVs and _generateAAUVs.
        /// </summary>
        [Info("Стиль UV координат", "Размер текстуры земли")]
        public UVMappingStyle UVMappingStyle;
    }

    /// <summary>
    /// Key points in the ground's local space, in rising x as generated.
    /// </summary>
    private readonly Array<Vector3> _keyVerts = new Array<Vector3>(16);
    /// <summary>
    /// Detailed points built from the key points; neighbouring spans share an end point, so each
    /// inner key point appears twice.
    /// </summary>
    private readonly Array<Vector3> _groundVerts = new Array<Vector3>(100);

    /// <summary>
    /// Loads saved key points and moves them so the first point sits at x 0 and at startPoint's
    /// height and depth, keeping the shape. Example: a saved first y of 5 and startPoint.y of 2
    /// give y0 = 3, so every y drops by 3. StartPoint and EndPoint stay unchanged when there is no
    /// data or no points.
    /// </summary>
    public override void RestoreKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint)
    {
        _keyVerts.Clear();

        CustomSection csds = (CustomSection)ground.section;
        var groundData = (HillGeneratorData)csds.groundGeneratorData;

        if(groundData == null)
            return;

        var gdkeyVerts = groundData.keyVerts;
        _keyVerts.AddRange(gdkeyVerts);

        if(_keyVerts.Count <= 0)
            return;


        float x0 = _keyVerts.Items[0].x;
        float y0 = _keyVerts.Items[0].y - startPoint.y;

        for(int i = 0; i < _keyVerts.Count; i++)
        {
            _keyVerts.Items[i].x -= x0;
            _keyVerts.Items[i].z = startPoint.z;
            _keyVerts.Items[i].y -= y0;
        }

        StartPoint = _keyVerts.Items[0];
        EndPoint = _keyVerts.Last();
    }

    /// <summary>
    /// Static, so all instances share it; it flips after every generated key point, making heights
    /// alternate up and down, and it carries over from one ground to the next.
    /// </summary>
    public static int sign = -1;


    /// <summary>
    /// Steps from startPoint by random X distances until x reaches the section length, adding one
    /// key point per step, so the last point can lie past the section end by up to one step.
    /// endPoint is not read.
    /// </summary>
    public override void GenerateKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint)
    {
        var parentLayer = Util.GetParentComponent<LayerGenerated>(ground);

        LayerGenerated constrainedLayer = null;
        if(!string.IsNullOrEmpty(constrainedToLayer))
        {
            var layer = Util.Parent(parentLayer);
            var transform = layer.transform.Find(constrainedToLayer);
            constrainedLayer = transform != null ? transform.GetComponent<LayerGenerated>() : null;
        }

        StartPoint = startPoint;

        float prevY = startPoint.y;
        // This style starts from the parent layer's stored point, converted to this ground's local
        // height.
        if(generatingStyle == GeneratingStyle.LastPointOfFirstSector)
            prevY = parentLayer.LastPointOfFirstSector.y - ground.transform.position.y;

        var position = startPoint;

        // The list is reset before the start point is added, so it always begins with startPoint.
        _keyVerts.Count = 0;
        float groundEndX = position.x + ground.section.Length;
        _keyVerts.Add(ref position);
        float cumX = startPoint.x;

        while(position.x < groundEndX)
        {
            float randomX = Random.Range(minDeltaX, minDeltaX + maxDeltaX);
            cumX += randomX;

            float y;

            switch(generatingStyle)
            {
                // Heights follow the middle of the camera's right viewport edge at the ground's
                // depth, as an offset from the ground. To that come minDeltaY and a random amount
                // of up to half of maxDeltaY minus minDeltaY, signed by sign.
                case GeneratingStyle.ScreenConstrained:
                    var cam = Camera.mainCamera;

                    var pos = cam.WorldToViewportPoint(ground.transform.position);

                    var topRight = cam.ViewportToWorldPoint(new Vector3(1, 1, pos.z));
                    var bottomRight = cam.ViewportToWorldPoint(new Vector3(1, 0, pos.z));

                    var beginPos = (topRight + bottomRight) * 0.5f;


                    var beginOffset = beginPos - ground.transform.position;

                    float dy = maxDeltaY - minDeltaY;

                    float randomY = Random.Range(0f, dy * 0.5f);


                    y = minDeltaY + beginOffset.y + randomY * sign;
                    break;
                case GeneratingStyle.HeightConstrained:
                    // Samples the named layer's ground at the same world x and adds a random lift,
                    // so this ground rides above it; neither sign nor deltaIncline is applied on
                    // this path.
                    if(constrainedLayer != null)
                    {
                        var worldPosition = new Vector3();
                        float x = ground.transform.position.x + cumX;
                        constrainedLayer.GetGroundPositionAt(x, ref worldPosition, true);

                        worldPosition.z = ground.transform.position.z;

                        float localConstrained = worldPosition.y - ground.transform.position.y;
                        float randomConstrained = Random.Range(minDeltaY, minDeltaY + maxDeltaY);

                        y = localConstrained + randomConstrained;
                    }
                    else
                    {
                        // Without the layer, heights alternate above and below constrainedHeight.
                        float randomConstrained = Random.Range(minDeltaY, minDeltaY + maxDeltaY);
                        y = constrainedHeight + randomConstrained * sign;
                        y += deltaIncline;
                    }

                    break;

                default:
                    // prevY keeps its starting value inside the loop, so each point is the
                    // starting height plus or minus a random 5 to 15 (with the defaults), plus
                    // deltaIncline.
                    float deltaY = Random.Range(minDeltaY, minDeltaY + maxDeltaY);
                    y = prevY + deltaY * sign;
                    y += deltaIncline;
                    break;
            }
            float newY = y;

            sign *= -1;

            position.x = cumX;
            position.y = newY;

            _keyVerts.Add(ref position);

        }
        // EndPoint is the last key point, which may lie past the section length.
        EndPoint = position;
    }

    /// <summary>
    /// Finds the first key point at or past posX and evaluates the same half-cosine curve that
    /// _generateDetailedPoints uses between that point and the one before. The height lies on the
    /// curve, while the normal comes from the straight detailed segment that posX falls in.
    /// Example: prev (0,10), next (9,4) and width 3 give 3 segments; posX 4.5 gives y 7, and sector
    /// 1 gives direction (3,-3), so the normal is about (0.71, 0.71). Past every key point only
    /// position.x changes.
    /// </summary>
    public override void GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal)
    {
        position.x = posX;

        var verts = _keyVerts.Items;

        for(int index = 1; index < _keyVerts.Count; ++index)
            if(verts[index].x >= posX)
            {
                var prev = verts[index - 1];
                var next = verts[index];


                var dx = next.x - prev.x;

                var segments = Mathf.CeilToInt(dx / terrainSegmentsWidth);
                var partialSegmentWidth = dx / segments;

                var angleSegment = Mathf.PI / segments;

                float sum = (prev.y + next.y) * 0.5f;
                float diff = (prev.y - next.y) * 0.5f;


                var offsetInSpan = posX - prev.x;
                var segment = offsetInSpan / dx;

                var sectorIndex = (int)(offsetInSpan / partialSegmentWidth);

                position.y = sum + diff * Mathf.Cos(Mathf.PI * segment);
                var angle = new Vector3(partialSegmentWidth, diff * (Mathf.Cos(angleSegment * (sectorIndex + 1)) - Mathf.Cos(angleSegment * sectorIndex)));
                angle.Normalize();
                // Turns the tangent a quarter turn counterclockwise so the normal points up from
                // the ground; normal.z is left as passed in.
                normal.x = -angle.y;
                normal.y = angle.x;

                break;
            }
    }

    /// <summary>
    /// Starts one point before the first key point at or past startPosX, so the span containing
    /// startPosX is included. It calls iterator with each point and its index until iterator
    /// returns true or the list ends. If no point reaches startPosX, the walk starts at the last
    /// point.
    /// </summary>
    public override void IterateKeyPoints(float startPosX, StructIterator<Vector3> iterator)
    {
        int indexStart = 0;

        for(; indexStart < _keyVerts.Count; indexStart++)
            if(startPosX <= _keyVerts.Items[indexStart].x)
                break;

        indexStart--;
        if(indexStart < 0)
            indexStart = 0;

        for(; indexStart < _keyVerts.Count && !iterator(ref _keyVerts.Items[indexStart], indexStart); indexStart++) ;
    }

    /// <summary>
    /// Walks the detailed points the same way IterateKeyPoints walks the key points; this list is
    /// empty until GenerateGeometry has run.
    /// </summary>
    public override void IterateGroundPoints(float xMinPos, StructIterator<Vector3> iterator)
    {
        int indexStart = 0;

        for(; indexStart < _groundVerts.Count; indexStart++)
            if(xMinPos <= _groundVerts.Items[indexStart].x)
                break;

        indexStart--;
        if(indexStart < 0)
            indexStart = 0;

        for(; indexStart < _groundVerts.Count && !iterator(ref _groundVerts.Items[indexStart], indexStart); indexStart++) ;
    }

    private static readonly Vector3 pointSnap = Vector3.one * 0.1f;


    /// <summary>
    /// Detailed points must be built first, because every layer mesh reads them.
    /// </summary>
    public override void GenerateGeometry(Ground ground)
    {
        _generateDetailedPoints();
        _generateMultipleLayerGeometry(ground);
    }

    /// <summary>
    /// Builds a strip with two vertices per detailed point: the surface point at the even index and
    /// the same point lowered by the layer height at the odd one; GeometryUtil supplies the
    /// triangles. With no detailed points it still fetches the mesh, but returns null vertices and
    /// writes nothing to the mesh.
    /// </summary>
    private void _generateMesh(MaterialLayer materialLayer, MeshFilter meshFilter, out Mesh mesh, out Vector3[] layerVerts)
    {
        mesh = Util.GetOrCreateMesh(meshFilter);
        if(_groundVerts.Count == 0)
        {
            layerVerts = null;
            return;
        }

        layerVerts = new Vector3[_groundVerts.Count * 2];

        for(int i = 0; i < _groundVerts.Count; i++)
        {
            var vert = _groundVerts.Items[i];

            layerVerts[i * 2] = vert;
            vert.y -= materialLayer.height;
            layerVerts[i * 2 + 1] = vert;
        }

        GroundPointsCount = _groundVerts.Count;

        mesh.vertices = layerVerts;

        mesh.triangles = GeometryUtil.GenerateTriangleLine(_groundVerts.Count);

        // The first layer's UVs go into the main channel unless that layer opts out.
        if(!materialLayer.DontGenerateUV)
            mesh.uv = materialLayer.UVMappingStyle == UVMappingStyle.Absolute ? _generateAAUVs(meshFilter, layerVerts, materialLayer) : _generateUVs(meshFilter, layerVerts, materialLayer);
    }

    protected override void _generateDetailedMesh(MaterialLayer materialLayer, MeshFilter meshFilter)
    {
        Mesh mesh;
        Vector3[] layerVerts;

        _generateMesh(materialLayer, meshFilter, out mesh, out layerVerts);

        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Builds one mesh for a material layer and writes the UVs of each merged layer into the next
    /// channels. Example: if the first layer has UVs, merged layers use channels 1 and 2; if it has
    /// none, they start at 0.
    /// </summary>
    protected override void _generateMultiUVLayer(MaterialLayer materialLayer1, List<MaterialLayer> layers, MeshFilter meshFilter)
    {
        Mesh mesh;
        Vector3[] layerVerts;

        _generateMesh(materialLayer1, meshFilter, out mesh, out layerVerts);
        if(layerVerts == null)
            return;

        int uvChannel = materialLayer1.DontGenerateUV ? 0 : 1;

        for(int i = 0; i < layers.Count; i++)
        {
            var materialLayer = layers[i];

            if(materialLayer.DontGenerateUV)
                continue;

            _setUV(mesh, uvChannel, materialLayer.UVMappingStyle == UVMappingStyle.Absolute ? _generateAAUVs(meshFilter, layerVerts, materialLayer) : _generateUVs(meshFilter, layerVerts, materialLayer));
            uvChannel++;
        }
    }

    /// <summary>
    /// Channels above 2 are not written, so only the first few merged layers get UVs.
    /// </summary>
    private void _setUV(Mesh mesh, int uvChannel, Vector2[] uvs)
    {
        switch(uvChannel)
        {
            case 0:
                mesh.uv = uvs;
                break;
            case 1:
                mesh.uv1 = uvs;
                break;
            case 2:
                mesh.uv2 = uvs;
                break;
        }
    }

    /// <summary>
    /// Splits each span between key points into segments of at most terrainSegmentsWidth and places
    /// points on a half cosine from one key height to the next, which gives zero slope at every key
    /// point. Example: a (0,10), b (9,4) and width 3 give points at x 0, 3, 6, 9 with y 10, 8.5,
    /// 5.5, 4. Every point takes the first key point's z.
    /// </summary>
    private void _generateDetailedPoints()
    {
        // Without key points, the previous detailed points are kept.
        if(_keyVerts.Count == 0)
            return;

        int count = _keyVerts.Count;


        _groundVerts.Count = 0;


        var oldV = new Vector3(0, 0, 0);

        var a = _keyVerts.Items[0];
        float z = a.z;

        for(int i = 1; i < count; i++)
        {
            var b = _keyVerts.Items[i];

            int segments = Mathf.CeilToInt((b.x - a.x) / terrainSegmentsWidth);
            float width = (b.x - a.x) / segments;
            float angle = Mathf.PI / segments;
            float avgY = (a.y + b.y) * 0.5f;
            float diffY = (a.y - b.y) * 0.5f;

            var v = a;

            for(int j = 0; j <= segments; j++)
            {
                v.x = a.x + j * width;

                v.y = avgY + diffY * Mathf.Cos(angle * j);

                var v1 = new Vector3(v.x, v.y, z);
                _groundVerts.Add(ref v1);

                v = oldV;
            }

            a = b;
        }
    }

    /// <summary>
    /// U runs along x in texture widths, starting from the fractional part of the object's world x
    /// plus UVOffset.x. V at the bottom vertex is UVOffset.y. At the top it is 1 plus the offset
    /// when textureSize.y is 0; otherwise it is the layer thickness over textureSize.y plus the
    /// offset, so a layer 16 high with a texture height of 16 spans one repeat.
    /// </summary>
    private static Vector2[] _generateUVs(MeshFilter meshFilter, Vector3[] terrainVerts, MaterialLayer materialLayer)
    {
        var pos = meshFilter.transform.position;

        float invTextureSize = 1f / materialLayer.textureSize.x;

        float uv0x = pos.x * invTextureSize % 1f + materialLayer.UVOffset.x;

        var uvs = new Vector2[terrainVerts.Length];

        if(materialLayer.textureSize.y == 0)
        {
            for(int i = 0; i < terrainVerts.Length; i += 2)
            {
                var vertex = terrainVerts[i];

                var uv = new Vector2(uv0x + vertex.x * invTextureSize, 1f + materialLayer.UVOffset.y);

                uvs[i] = uv;
                uv.y = materialLayer.UVOffset.y;
                uvs[i + 1] = uv;
            }
        }
        else
        {
            for(int i = 0; i < terrainVerts.Length; i += 2)
            {
                var vertex1 = terrainVerts[i];
                var vertex2 = terrainVerts[i + 1];

                float g = vertex1.y - vertex2.y;

                var uv = new Vector2(uv0x + vertex1.x * invTextureSize, g / materialLayer.textureSize.y + materialLayer.UVOffset.y);

                uvs[i] = uv;
                uv.y = materialLayer.UVOffset.y;
                uvs[i + 1] = uv;
            }
        }
        return uvs;
    }

    /// <summary>
    /// U works as in _generateUVs, but V for both vertices comes from world height over
    /// textureSize.y, so textures line up across grounds at different heights; textureSize.y must
    /// be nonzero.
    /// </summary>
    private static Vector2[] _generateAAUVs(MeshFilter meshFilter, Vector3[] terrainVerts, MaterialLayer materialLayer)
    {
        var pos = meshFilter.transform.position;


        var uvs = new Vector2[terrainVerts.Length];


        float invTextureSize = 1f / materialLayer.textureSize.x;

        float uv0x = pos.x * invTextureSize % 1f + materialLayer.UVOffset.x;

        for(int i = 0; i < terrainVerts.Length; i += 2)
        {
            var vertex = terrainVerts[i];
            var vertex2 = terrainVerts[i + 1];

            float uv0y = (pos.y + vertex.y) / materialLayer.textureSize.y + materialLayer.UVOffset.y;

            var uv = new Vector2(uv0x + vertex.x * invTextureSize, uv0y);

            uvs[i] = uv;
            uv.y = (pos.y + vertex2.y) / materialLayer.textureSize.y + materialLayer.UVOffset.y;
            uvs[i + 1] = uv;
        }
        return uvs;
    }

    /// <summary>
    /// Extrudes the detailed points in z into a wall from local z -100 to 100. It adds a skirt
    /// point 5 units beyond each end and 0.8 lower. Front vertices take indices 0 to l2-1 and back
    /// vertices follow in the same order. The detailed points must already be filled by
    /// GenerateGeometry.
    /// </summary>
    public override void GenerateMeshCollider(Ground ground)
    {
        if(_keyVerts.Count == 0)
            return;

        int l = _groundVerts.Count;
        int l2 = l + 2;

        var vertices = new Vector3[l2 * 2];

        // z2 is added on top of z1, so the back row lands at z 100.
        float z1 = -100;
        float z2 = 100f + 100;

        for(int i = 0; i < l; i++)
        {
            var v = _groundVerts.Items[i];
            v.z += z1;
            vertices[i + 1] = v;
            v.z += z2;
            vertices[l2 + i + 1] = v;
        }

        var started = _groundVerts.Items[0];
        var ended = _groundVerts.Last();

        vertices[l2 - 1] = new Vector3(ended.x + 5f, ended.y - 0.8f, z1);
        vertices[vertices.Length - 1] = new Vector3(ended.x + 5f, ended.y - 0.8f, z1 + z2);

        vertices[0] = new Vector3(started.x - 5f, started.y - 0.8f, z1);
        vertices[l2] = new Vector3(started.x - 5f, started.y - 0.8f, z1 + z2);


#region triangles


        int count = l2;
        var triangles = new int[count * 6];
        // Two triangles per quad join front i and i+1 with back i and i+1; the loop stops before
        // the last front vertex.
        for(int i = 0; i + 1 < count; i++)
        {
            int v0 = i, v1 = (v0 + 1) % count, v2 = v0 + count, v3 = v1 + count;
            int t = i * 6;
            triangles[t] = v0;
            triangles[t + 1] = v2;
            triangles[t + 2] = v3;
            triangles[t + 3] = v0;
            triangles[t + 4] = v3;
            triangles[t + 5] = v1;
        }

#endregion

        var c = _getorAddCollider<MeshCollider>(ground);

        Mesh m = c.sharedMesh;

        // When the collider has no mesh, a new one comes from Game's cache.
        if(!m)
        {
            m = Game.GetMesh();

            m.Clear();

            m.vertices = vertices;
            m.triangles = triangles;
            m.RecalculateBounds();


            if(ground.rigidbody)
            {
                ground.rigidbody.inertiaTensor = new Vector3(100f, 100f, 100f);
                ground.rigidbody.inertiaTensorRotation = Quaternion.identity;
            }
            c.sharedMesh = m;
        }
        else
        {
            m.Clear();

            m.vertices = vertices;
            m.triangles = triangles;
            m.RecalculateBounds();

            // Clearing and then reassigning sharedMesh makes the collider rebuild from the changed
            // mesh.
            c.sharedMesh = null;

            if(ground.rigidbody)
            {
                ground.rigidbody.inertiaTensor = new Vector3(100f, 100f, 100f);
                ground.rigidbody.inertiaTensorRotation = Quaternion.identity;
            }

            c.sharedMesh = m;
        }

        if(ground.rigidbody)
        {
            ground.rigidbody.inertiaTensor = new Vector3(100f, 100f, 100f);
            ground.rigidbody.inertiaTensorRotation = Quaternion.identity;
        }
        c.smoothSphereCollisions = true;
    }

    /// <summary>
    /// Reuses the given data object if it is HillGeneratorData, else creates one. It stores a copy
    /// of the key points shifted so the first x is 0; heights are kept, and RestoreKeyData rebases
    /// them later.
    /// </summary>
    public override GroundGeneratorData GetGeneratedData(GroundGeneratorData groundGeneratorData)
    {
        var hgd = groundGeneratorData as HillGeneratorData;
        if(!hgd)
            hgd = ScriptableObject.CreateInstance<HillGeneratorData>();

        hgd.keyVerts = _keyVerts.ToArray();
        var hgdkeyVerts = hgd.keyVerts;
        if(hgdkeyVerts.Length > 0)
        {
            float x0 = hgdkeyVerts[0].x;
            for(int i=0;i< hgdkeyVerts.Length;i++)
                hgdkeyVerts[i].x -= x0;
        }

        return hgd;
    }

    /// <summary>
    /// Clears the end point and the detailed points but keeps the key points.
    /// </summary>
    public override void ResetState()
    {
        EndPoint = default(Vector3);
        _groundVerts.Count = 0;
    }

    /// <summary>
    /// Returns a pooled instance rather than a copy; CopyTo fills it.
    /// </summary>
    public override GroundGenerator Clone()
    {
        return ScriptableObjectResource<HillGenerator>.Pool.Get();
    }

    /// <summary>
    /// Copies the key points and shape settings. The target's detailed points are cleared, so it
    /// needs GenerateGeometry before its meshes or collider can be built.
    /// </summary>
    public override void CopyTo(GroundGenerator groundGenerator)
    {
        base.CopyTo(groundGenerator);
        var sub = (HillGenerator)groundGenerator;

        sub._groundVerts.Count = 0;

        sub._keyVerts.Count = 0;

        _keyVerts.CopyTo(sub._keyVerts);

        sub.deltaIncline = deltaIncline;
        sub.minDeltaX = minDeltaX;
        sub.maxDeltaX = maxDeltaX;
        sub.minDeltaY = minDeltaY;
        sub.maxDeltaY = maxDeltaY;
        sub.terrainSegmentsWidth = terrainSegmentsWidth;
        sub.constrainedToLayer = constrainedToLayer;
        sub.constrainedHeight = constrainedHeight;
        sub.generatingStyle = generatingStyle;
    }

    public override void ReturnToCache()
    {
        ScriptableObjectResource<HillGenerator>.Pool.Return(this);
    }
}
