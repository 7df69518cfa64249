/// <summary>
/// Adds a per-layer runtime update and an editor generation pass to Spawner.
/// </summary>
public abstract class DynamicSpawner : Spawner
{	
	public abstract void UpdateSpawner(LayerGenerated layerGenerated);
	public abstract void GenerateForEditor(LayerGenerated layerGenerated);   
}
