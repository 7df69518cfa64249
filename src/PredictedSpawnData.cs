/// <summary>
/// A spawn that did not fit on its ground piece, carried over to the next piece of the layer. A
/// struct, so a missing entry reads as default with a null EntitySpawnData.
/// </summary>
public struct PredictedSpawnData<T>
{
	public T EntitySpawnData;
	public float PositionX;
	public float LastZ;
}
