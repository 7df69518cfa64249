/*
 * Lays a random row of sprites along one ground piece and merges them into a single mesh on that
 * ground's layer object. GenerateGeometry draws weighted entries from spriteDatas, and
 * _getNextSpriteData advances a local x by a random gap. _spawnEntity places each sprite on the
 * ground and picks its scale, height and depth. _build appends the sprite's vertices, UVs and
 * indices to static buffers, which are reset at the start of each call and copied into the mesh at
 * the end. When the next sprite falls past the ground's end, the pick and its world x are stored
 * per depth in Game's layer data, so the next ground piece starts with that sprite.
 */
using System;
using System.Collections.Generic;
using Spawners;
using UnityEngine;
using Stone;

public sealed class SpriteGenerator : GeometryGenerator
{
    /// <summary>
    /// The weighted table is static, so all SpriteGenerator instances share it. It is handed to
    /// SpawnerUtil.CreateChances by ref on every generation.
    /// </summary>
    static private Stone.Chance _chance;

    [Stone.Info("Коэффициент", "Коэффициент частоты спауна")]
    public float coefficient = 1f;
    public tk2dSpriteCollectionData collection;
    public SpriteData[] spriteDatas;
    /// <summary>
    /// When nonzero, overrides each SpriteData.zStep for depth stepping.
    /// </summary>
    public float zStep;

    [HideInInspector]
    public GroundPosition groundPosition = GroundPosition.Start | GroundPosition.Middle | GroundPosition.End;

    [Serializable]
    public class SpriteData : IChanced
    {
        public enum LowerEdge
        {
            Center, // центр 
            Width, // ширина
        }

        public enum GapStyle
        {
            Edges, // расстояние между краями 
            Center, // расстояние между центрами
        }

        [Stone.Info("Шанс выставления", "Шанс выставления в относительных единицах")]
        public int chance;
        
        [Stone.Info("Минимальное расстояние", "Минимальная позиция объекта по высоте")]
        public float minimumGap = 10;
        
        [Stone.Info("Максимальное дельта", "Максимальная позиция объекта по высоте")]
        public float maximumDelta = 20;
        
        /// <summary>
        /// A random value between yMin and yMax is added to the ground height.
        /// </summary>
        [Stone.Info("Минимум по высоте", "Минимальная позиция объекта по высоте")]
        public float yMin;
        
        [Stone.Info("Максимум по высоте", "Максимальная позиция объекта по высоте")]
        public float yMax;
        
        [Stone.Info("Минимум по глубине", "Минимальная позиция объекта по глубине")]
        public float zMin;

        [Stone.Info("Максимум по глубине", "Максимальная позиция объекта по глубине")]
        public float zMax;
        
        [Stone.Info("Шаг по глубине")]
        public float zStep;
        
        [Stone.Info("Привязывать к земле")]
        public bool alignToGround;
        
        [Stone.Info("Угол спауна")]
        public float angleRange;
        
        /// <summary>
        /// When true, only the x of scaleMin and scaleMax is used, and that value is applied to all
        /// three axes.
        /// </summary>
        [Stone.Info("Пропорциональный скейл", "Фиксированные пропорции скейла.")]
        public bool uniformScale = true;
        
        [Stone.Info("Минимальный скейл", "Минимальный скейл объекта. \nПри включённом пропорциональном скейле учитывается x координата.")]
        public Vector2 scaleMin = new Vector2(1, 1);
        
        [Stone.Info("Максимальный скейл", "Максимальный скейл объекта. \nПри включённом пропорциональном скейле учитывается x координата.")]
        public Vector2 scaleMax = new Vector2(1, 1);

        [Stone.Info("Нижний край объекта", "Center - центр,  Width - ширина")]
        public GroundSpawner.SpawnData.LowerEdge lowerEdge;

        [Stone.Info("Расстояния между объектами", "Расстояния между объектами. Edges - расстояние между краями,  Width - - расстояние между центрами")]
        public GroundSpawner.SpawnData.GapStyle gapStyle;

        [UnityEngine.HideInInspector]
        [SerializeField]
        public int spriteId;

        public int Chance
        {
            get { return chance; }
        }
    }

    /// <summary>
    /// The previous pick's index, handed to GetNextObjectDifferent and reset to -1 on each
    /// generation.
    /// </summary>
    int _lastIndex;

    /// <summary>
    /// Static buffers shared by every instance. Start serves as the write cursor, and the capacity
    /// grows through EnsureCapacity.
    /// </summary>
    static readonly Array<Vector3> _vertices = new Array<Vector3>(16);
    static readonly Array<int> _triangles = new Array<int>(16);
    static readonly Array<Vector2> _uvs = new Array<Vector2>(16);
    
    public override bool GenerateGeometry(Ground ground, Vector3 startPoint, ref Vector3 min, ref Vector3 max)
    {
        if ((ground.GroundPosition & groundPosition) == 0)
        {
            return false;
        }

        SpawnerUtil.CreateChances(ref _chance, spriteDatas);

        var groundGenerator = ground.GroundGenerator;
        if (!groundGenerator) return false;

        var n = groundGenerator.GroundPointsCount;
        if (n == 0) return false;

        _lastIndex = -1;
        _vertices.Reset();
        _triangles.Reset();
        _uvs.Reset();
        int spriteId = 0;

        var endX = groundGenerator.EndPoint.x;

        var t = ground.transform;
        var pos = t.position;
        var gx = pos.x + endX;
        // The depth, truncated to an int, keys both the layer data and the predictions.
        var z = (int) pos.z;

        Dictionary<int, PredictedSpawnData<SpriteData>> predictions;
        var predict = Game.instance.GetOrCreateCustomLayerData(this, z, out predictions);

        float x;

        // Первый
        float lastZ = float.MinValue;

        var layerMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var layerMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

        SpriteData nextData;

        // A carried-over sprite is used only if it lies at or past this ground's start. If it also
        // lies past this ground's end, nothing spawns here and the prediction stays for a later
        // piece.
        if (predict.EntitySpawnData != null && predict.PositionX >= ground.transform.position.x)
        {
            if (gx <= predict.PositionX)
            {
                return false;
            }

            // Converts the stored world x into this ground's local x.
            x = predict.PositionX - pos.x;
            lastZ = predict.LastZ;

            _spawnEntity(ground, predict.EntitySpawnData, x, ref lastZ, ref layerMin, ref layerMax);

            nextData = _getNextSpriteData(ref x);

            min = Vector3.Min(min, layerMin + startPoint);
            max = Vector3.Max(max, layerMax + startPoint);
        }
        else
        {
            // A fresh row starts at local 0, and the first gap is added before the first sprite.
            x = 0;
            nextData = _getNextSpriteData(ref x);
        }

        if (nextData == null)
        {
            return false;            
        }

        // Vertices are built in the layer object's local space, so the bounds are shifted by
        // startPoint to match its position.
        var obj = GroundGenerator.GetLayerObject(ground);
        var objTransform = obj.transform;
        objTransform.position = startPoint;

        while (nextData != null)
        {
            spriteId = nextData.spriteId;

            if (x > endX)
            {
                // The world x is stored so the next piece can convert it with its own position.
                predictions[z] = new PredictedSpawnData<SpriteData>
                {
                    EntitySpawnData = nextData,
                    PositionX = pos.x + x,
                    LastZ = lastZ,
                };

                break;
            }

            _spawnEntity(ground, nextData, x, ref lastZ, ref layerMin, ref layerMax);

            nextData = _getNextSpriteData(ref x);
        }
        
        min = Vector3.Min(min, layerMin + startPoint);
        max = Vector3.Max(max, layerMax + startPoint);

        var objMesh = obj.GetOrCreateMesh();
        _vertices.Start = 0;
        objMesh.vertices = _vertices.ToArray();
        objMesh.triangles = _triangles.ToArray();
        objMesh.uv = _uvs.ToArray();
        objMesh.Optimize();
        objMesh.RecalculateBounds();

        var objRenderer = obj.renderer;

        // The single material comes from the spriteId of the last entry the loop looked at,
        // including one saved as a prediction.
        objRenderer.sharedMaterial = collection.spriteDefinitions[spriteId].material;


        return true;
    }

    private SpriteData _getNextSpriteData(ref float localPosX)
    {
        // A null result ends the spawn loop.
        var nextEntityData = SpawnerUtil.GetNextObjectDifferent(_chance, spriteDatas, ref _lastIndex);
        if (nextEntityData == null)
        {
            return null;
        }

        // For example, minimumGap 10, maximumDelta 20 and coefficient 0.5 give a gap between 5 and
        // 15.
        float delta = UnityEngine.Random.Range(nextEntityData.minimumGap, nextEntityData.minimumGap + nextEntityData.maximumDelta) * coefficient;
        if (nextEntityData.gapStyle == GroundSpawner.SpawnData.GapStyle.Edges && nextEntityData.spriteId >= 0)
        {
             var scale = Vector3.one;
             // A unit scale gives the unscaled half-width. For example, a sprite 4 wide adds 2.
             var bounds = GetBounds(nextEntityData.spriteId, ref scale);
             delta += bounds.extents.x;
        }
        localPosX += delta;

        return nextEntityData;
    }

    private void _spawnEntity(Ground ground, SpriteData nextEntityData, float localPosX, ref float lastZ, ref Vector3 min, ref Vector3 max)
    {
        var localPosY = default(Vector3);
        var localNor = default(Vector3);

        if (nextEntityData.spriteId < 0)
        {
            return;
        }

        var spriteDefinition = collection.spriteDefinitions[nextEntityData.spriteId];

        Vector3 scale;
        if (!nextEntityData.uniformScale)
        {
            // In non-uniform mode the z scale stays 1.
            scale = new Vector3(UnityEngine.Random.Range(nextEntityData.scaleMin.x, nextEntityData.scaleMax.x), UnityEngine.Random.Range(nextEntityData.scaleMin.y, nextEntityData.scaleMax.y), 1);
        }
        else
        {
            var sc = UnityEngine.Random.Range(nextEntityData.scaleMin.x, nextEntityData.scaleMax.x);
            scale = new Vector3(sc, sc, sc);
        }

        if (nextEntityData.lowerEdge == GroundSpawner.SpawnData.LowerEdge.Width)
        {
            float minPosY = float.MaxValue;

            var bounds = this.GetBounds(nextEntityData.spriteId, ref scale);
            var xStop = localPosX + bounds.extents.x;

            Vector3 p0 = default(Vector3), p1 = default(Vector3);

            bool overStep = false;
            // Walks ground points from the sprite's left edge and tracks the lowest y. p0 and p1
            // keep the last two points for the normal. The callback returns true only when both
            // the previous and the current point lie past xStop, so one point beyond the right
            // edge is still included.
            ground.IterateGroundPoints(localPosX - bounds.extents.x, new StructIterator<Vector3>(
                (ref  Vector3 p, int index) =>
                    {
                        minPosY = Mathf.Min(minPosY, p.y);

                        p0 = p1;
                        p1 = p;

                        return overStep & (overStep = p.x > xStop);
                    }));

            Vector3 delta = (p1 - p0);
            // (-dy, dx) is the segment direction turned 90° counter-clockwise. For example, a flat
            // segment (1, 0) gives the normal (0, 1).
            localNor = new Vector3 {x = -delta.y, y = delta.x};
            localNor.Normalize();

            // x stays at the sprite's centre, while y takes the lowest ground point under its
            // span.
            localPosY = new Vector3
                            {
                                x = localPosX + 0, y = minPosY
                            };
        }
        else
        {
            localPosY = new Vector3();
            localNor = new Vector3();
            ground.GetGroundLocalPositionAndNormalAt(localPosX, ref localPosY, ref localNor);
        }

        localPosY.y += UnityEngine.Random.Range(nextEntityData.yMin, nextEntityData.yMax);

        var zStep_ = zStep;

        // When both step values are zero, the depth is a continuous random value.
        if (zStep_ == 0)
        {
            zStep_ = nextEntityData.zStep;
        }

        if (zStep_ == 0)
        {
            localPosY.z += UnityEngine.Random.Range(nextEntityData.zMin, nextEntityData.zMax);
        }
        else
        {
            // Snaps the random depth down to a whole step. For example, with zMin 0, zMax 10, step
            // 3 and a draw of 7.4, m is 2 and z gains 6.
            var x = UnityEngine.Random.Range(nextEntityData.zMin, nextEntityData.zMax);
            var delta = x - nextEntityData.zMin;
            var m = (int)(delta / zStep_);
            localPosY.z += nextEntityData.zMin + m * zStep_;

            var deltaZ = nextEntityData.zMax - nextEntityData.zMin;
            if (deltaZ > zStep)
            {
                // If the depth repeats the previous sprite's, it moves one step up when there is
                // room and otherwise one step down. In the example, n is 3 and m is 2, so z
                // becomes 9.
                if (localPosY.z == lastZ)
                {
                    var n = (int)(deltaZ / zStep_);
                    if (m < n)
                    {
                        localPosY.z += zStep_;
                    }
                    else if (m > 0)
                    {
                        localPosY.z -= zStep_;
                    }
                    else
                    {
                        Debug.LogWarning("Не могу сделать шаг, слишком маленькая дельта Мин-Макс", this);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Не могу сделать шаг, слишком маленькая дельта Мин-Макс", this);
            }

            // Remembered for the next sprite, but only in stepped mode.
            lastZ = localPosY.z;
        }

        var rotationMatrix = Matrix4x4.identity;
        var rotate = false;

        if (nextEntityData.alignToGround)
        {
            // A false result discards the sprite. The call may also fill rotationMatrix and set
            // rotate.
            if (!SpawnerUtil.CheckGroundAlignmentAngle(ref localNor, nextEntityData.angleRange, ref rotationMatrix, ref rotate))
            {
                return;
            }
        }

        _build(nextEntityData.spriteId, spriteDefinition, ref localPosY, ref scale, ref rotationMatrix, rotate, ref min, ref max);
    }

    private void _build(int spriteId, tk2dSpriteDefinition spriteDefinition, ref Vector3 position, ref Vector3 scale, ref Matrix4x4 rotation, bool rotate, ref Vector3 min, ref Vector3 max)
    {
        if (collection.spriteDefinitions.Length == 0)
        {
            return;
        }

        var spriteDef = collection.spriteDefinitions[spriteId];

        //build vertices
        var numVertices = GetNumVertices(spriteId);

        // v0 is the first combined index for this sprite and is added to each sprite-local index.
        // For example, a second four-vertex sprite maps 0 to 3 onto 4 to 7.
        var v0 = _vertices.Start;
        var v1 = v0 + numVertices;
        _vertices.EnsureCapacity(v1);

        if (rotate)
        {
            for (int i = _vertices.Start, j = 0; i < v1; ++i, ++j)
            {
                // Each vertex is scaled, then rotated, then offset, and min/max are tracked in the
                // layer's local space.
                var v = position + rotation.MultiplyVector(Vector3.Scale(spriteDef.positions[j], scale));
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
                _vertices.Items[i] = v;
            }
        }
        else
        {
            for (int i = _vertices.Start, j = 0; i < v1; ++i, ++j)
            {
                var v = position + Vector3.Scale(spriteDef.positions[j], scale);
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
                _vertices.Items[i] = v;
            }
        }

        // Start advances as the cursor and Count tracks the length, so the next sprite writes
        // after this one.
        _vertices.Start += numVertices;
        _vertices.Count += numVertices;

        //build UVs
        _uvs.EnsureCapacity(v1);
        // UVs fill the same v0 to v1 range as the vertices, one per vertex.
        for (int i = _uvs.Start, j = 0; i < v1; ++i, ++j)
        {
            _uvs.Items[i] = spriteDefinition.uvs[j];
        }

        _uvs.Start += numVertices;
        _uvs.Count += numVertices;

        //build indices
        var numIndices = spriteDefinition.indices.Length;
        v1 = _triangles.Start + numIndices;
        _triangles.EnsureCapacity(v1);
        for (int i = _triangles.Start, j = 0; i < v1; ++i, ++j)
        {
            _triangles.Items[i] = v0 + spriteDefinition.indices[j];
        }

        _triangles.Start += numIndices;
        _triangles.Count += numIndices;
    }

    private int GetNumVertices(int spriteId)
    {
        return collection.spriteDefinitions[spriteId].positions.Length;
    }

    public Bounds GetBounds(int spriteId, ref Vector3 scale)
    {
        tk2dSpriteDefinition spriteDefinition = collection.spriteDefinitions[spriteId];
        
        // Unity's Bounds takes a centre and a size, so boundsData0 is used as the centre and
        // boundsData1 as the size, each scaled per axis. For example, a size x of 4 at scale 1.5
        // gives extents.x of 3.
        var bounds = new Bounds(
            new Vector3(
                spriteDefinition.boundsData0.x * scale.x, 
                spriteDefinition.boundsData0.y * scale.y, 
                spriteDefinition.boundsData0.z * scale.z), 
            new Vector3(
                spriteDefinition.boundsData1.x * scale.x, 
                spriteDefinition.boundsData1.y * scale.y, 
                spriteDefinition.boundsData1.z * scale.z)
            );
        return bounds;
    }
}
