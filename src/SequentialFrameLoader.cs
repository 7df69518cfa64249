/*
 * Shows a cube while phases load, and steps through each stage layer's FrameLoad one yield at a
 * time. Start must run first, because LoadCube is created there, then used by LoadMaterial and
 * destroyed at the end of LoadPhases. Setting ForceStop ends the remaining layer loading.
 */
using System.Collections;
using Stone;
using UnityEngine;

public class SequentialFrameLoader
{
	internal static bool ForceStop = false;
	internal static GameObject LoadCube;
	
	
	public void Start(Vector3? loadingCubePosition = null)
	{
		LoadCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		LoadCube.name = "LoadCube";
		if (!loadingCubePosition.HasValue)
		{
			// Viewport point near the top-left corner, 0.1 units in front of the camera.
			Vector3 position = Camera.mainCamera.ViewportToWorldPoint(new Vector3(0.05f, 0.95f, 0.1f));
			LoadCube.transform.position = position;
		}
		else
			LoadCube.transform.position = loadingCubePosition.Value;
	}

	
	public IEnumerator LoadPhases(Phase[] phases)
	{
		for (int i = 0; i < phases.Length; i++)
		{
			IEnumerator enumerator = LoadPhase(phases[i]);
			while (enumerator.MoveNext())
				yield return enumerator.Current;
		}
		// Reached even after ForceStop, so the cube is still removed.
		Util.DestroyGameObject(LoadCube);
	}

	
	private IEnumerator LoadPhase (Phase phase)
	{
		for (int i = 0; i < phase.stages.Length && !ForceStop; i ++)
		{
			Stage stage = phase.stages[i];
			for (int j = 0; j < stage.layers.Count && !ForceStop; j ++)
			{
				LayerObject layer = stage.layers[j];
				IEnumerator enumerator = layer.FrameLoad();
				while (enumerator.MoveNext() && !ForceStop)
					yield return enumerator.Current;
			}
		}
	}

	internal static void LoadMaterial(Material material)
	{
		LoadCube.renderer.sharedMaterial = material;
	}
}
