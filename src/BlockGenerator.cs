/*
 * Builds a flat, rectangular block of ground. GenerateKeyData sets a level span from the start
 * point along the section's length, and StartPoint and EndPoint are the only points the iterators
 * yield. Each material layer is one quad hanging below that span, and the collider is a box
 * sitting just beneath it. Ground calls GenerateKeyData before GenerateGeometry and
 * GenerateMeshCollider, which read the points it sets. Instances come from a pool, so Clone
 * returns a pooled object that CopyTo must then fill.
 */
using System.Collections.Generic;
using UnityEngine;
using Stone;

[Info("Генератор блоков", "Генерирует блоки")]
public sealed class BlockGenerator : LayeredGenerator<BlockGenerator.MaterialLayer>
{
    static Segment<Vector3> _normals;
    
	/// <summary>
	/// Scratch buffers sized for a single quad (four vertices, two triangles), shared by every
	/// instance and refilled on each mesh build.
	/// </summary>
	static Segment<Vector3> _verts = new Vector3[4];
	static Segment<Vector2> _uvs = new Vector2[4];
	static Segment<int> _tris = new int[6];
	
	[Info("Уклон сегмента", "Изменения уклона сегмента в метрах. \nПри значении 10 конечная каждая следующая точка сегмента будет выше начальной примерно 10 метров плюс минус случайное значение.\nЭтот параметр задаём общий тренд холмов.")]
	public float deltaIncline;
	[Info("Сдвиг по длине (мин)", "Минимальное расстояние между точками")]
	public float minDeltaX = 60;
	[Info("Сдвиг по длине (макс)", "Максимальное расстояние между точками")]
	public float maxDeltaX = 100;
	[Info("Сдвиг по высоте (мин)", "На какое минимальное значение изменится вертикальная позиция следующей точки")]
	public float minDeltaY = 5;
	[Info("Сдвиг по высоте (макс)", "На какое максимуальное значение изменится вертикальная позиция следующей точки")]
	public float maxDeltaY = 10;

	public static int instanceCount;
	
	const float colliderHeight = 10;

	public override void RestoreKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint)
	{
		return;
	}

	/// <summary>
	/// The end point keeps the start height, so the top edge is level: a section of length 200
	/// starting at (0,3,0) ends at (200,3,0).
	/// </summary>
	public override void GenerateKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint)
	{
		StartPoint = startPoint;
		EndPoint = startPoint + new Vector3(ground.section.Length, 0, 0);
	}
	
	 /// <summary>
	 /// Reports a flat surface one unit below StartPoint.y at any x, and the collider's top sits at
	 /// that same height.
	 /// </summary>
	 public override void GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal)
	{
		position.x = posX;
		position.y = StartPoint.y - 1;
		position.z = StartPoint.z;
		normal = Vector3.up;
	}
	
		
	/// <summary>
	/// Yields index 0 and then index 1, but only reaches the end point if the iterator returned
	/// false for the start point.
	/// </summary>
	public override void IterateKeyPoints(float startPosX, StructIterator<Vector3> iterator)
	{
		if (!iterator.Invoke(ref StartPoint, 0))
		{
			iterator.Invoke(ref EndPoint, 1);
		}
	}

	public override void IterateGroundPoints(float xMinPos, StructIterator<Vector3> iterator)
	{
		if (!iterator.Invoke(ref StartPoint, 0))
		{
			iterator.Invoke(ref EndPoint, 1);
		}
	}

	/// <summary>
	/// Two points match what the iterators yield, and GrassGenerator sizes its vertex arrays from
	/// this count.
	/// </summary>
	public override void GenerateGeometry(Ground ground)
	{
		GroundPointsCount = 2;
		_generateMultipleLayerGeometry(ground);
	}

	/// <summary>
	/// The quad runs from StartPoint.x to EndPoint.x, and from the layer's height below StartPoint
	/// up to EndPoint.y. U goes from 0 to 1, and V is shifted by the layer's UV offset.
	/// </summary>
	protected override void _generateDetailedMesh(BlockGenerator.MaterialLayer materialLayer, MeshFilter meshFilter)
	{
		GeometryUtil.CreateQuad(
			StartPoint.x, EndPoint.x, 
			StartPoint.y - materialLayer.height, EndPoint.y, 
            0, materialLayer.UVOffset.y, 1, 1 + materialLayer.UVOffset.y,
            ref _verts, ref _normals, ref _uvs, ref _tris);

		var meshData = Util.GetOrCreateMesh(meshFilter);
	    meshData.vertices = _verts.Array;
	    meshData.triangles = _tris.Array;
	    meshData.uv = _uvs.Array;
		meshData.RecalculateBounds();
	}


	protected override void _generateMultiUVLayer(MaterialLayer materialLayer1, List<MaterialLayer> layers, MeshFilter meshFilter)
	{
		_generateDetailedMesh(materialLayer1, meshFilter);
	}

	public override void GenerateMeshCollider(Ground ground)
	{
		var meshCollider = _getorAddNotMeshCollider<BoxCollider>(ground);
		
		// A box 10 high centred at StartPoint.y - 6 has its top at StartPoint.y - 1, the reported
		// ground height. The 1.1 width factor overhangs 5% at each end, so length 200 spans -10 to
		// 210.
		meshCollider.center = new Vector3(ground.section.Length * 0.5f, StartPoint.y - 5 - 1);
		meshCollider.size = new Vector3(ground.section.Length * 1.1f, colliderHeight, physicalZ * 40);
	}

	public override GroundGeneratorData GetGeneratedData(GroundGeneratorData groundGeneratorData)
	{
		return groundGeneratorData;
	}

	public override void ResetState()
	{
		EndPoint = new Vector3();
	}

	public override GroundGenerator Clone()
	{
		return ScriptableObjectResource<BlockGenerator>.Pool.Get();
	}

	public override void CopyTo(GroundGenerator groundGenerator)
	{
		base.CopyTo(groundGenerator);

		var generator = (BlockGenerator)groundGenerator;
		
		generator.deltaIncline = deltaIncline;
		generator.minDeltaX = minDeltaX;
		generator.maxDeltaX = maxDeltaX;
		generator.minDeltaY = minDeltaY;
		generator.maxDeltaY = maxDeltaY;
	}

	public override void ReturnToCache()
	{
		ScriptableObjectResource<BlockGenerator>.Pool.Return(this);
	}
	
	[System.Serializable]
	public sealed class MaterialLayer : MatLayer
	{
	}
}
