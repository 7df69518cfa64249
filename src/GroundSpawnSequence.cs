/*
 * Places one run of equally spaced entities on a layer's ground. The count, the height offset y
 * and the gap are drawn once per call and shared by the whole run. The method returns the x where
 * the next spawn may start.
 */
using Stone;
using UnityEngine;

public class GroundSpawnSequence : SpawnSequence
{
    [Info("Минимум по высоте", "Минимальная позиция объекта по высоте")]
    public float yMin;

    [Info("Максимум по высоте", "Максимальная позиция объекта по высоте")]
    public float yMax;

    [Info("Минимум по высоте", "Минимальная позиция объекта по высоте")]
    public float gapMin;

    [Info("Максимум по высоте", "Максимальная позиция объекта по высоте")]
    public float delta;

    public override float Spawn(SequenceSpawner sequenceSpawner, LayerGenerated layerGenerated, GameObject prefab, float posX, int count)
    {
        int rnd = UnityEngine.Random.Range(CountMin, CountMax + 1);
        var predictedSpawnX = posX;
        int i = 0;
        float y = Random.Range(yMin, yMax);
        float gap = Random.Range(gapMin, gapMin + delta);

        // Nothing spawns if the last entity would land after the end mark. For example, posX 100,
        // rnd 3 and gap 5 test x = 110.
        if (layerGenerated.IsAfterEndMark(posX + (rnd - 1)*gap))
        {
            return predictedSpawnX;
        }

        for (; i < rnd; i++)
        {
            var entity = GetInstance();
            var t = entity.transform;
            t.parent = layerGenerated.transform;
            layerGenerated.AddEntity(entity, _entityPrefab);


            var position = new Vector3();
            var normal = new Vector3();
           
            // By this point the entity is already parented and added to the layer. With no ground
            // at this x, the run stops and returns the current x.
            Ground ground = layerGenerated.GetGroundPositionAndNormalAt(predictedSpawnX, ref position, ref normal, true);
            if (ground == null)
            {
                return predictedSpawnX;
            }

            // The final position is the ground point plus the prefab's own position and the
            // spawner's Offset, raised by y.
            position += prefab.transform.position + sequenceSpawner.Offset;
            position.y += y;

            t.position = position;

            predictedSpawnX += gap;

            if (layerGenerated.IsAfterEndMark(predictedSpawnX))
            {
                return predictedSpawnX;
            }
        }

        return predictedSpawnX;
    }
}
