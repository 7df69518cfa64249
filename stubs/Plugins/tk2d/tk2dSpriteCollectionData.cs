// Plain stand-in of 2D Toolkit's sprite collection: a data asset holding the sprite definitions.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name) {
		for (int i = 0; i < spriteDefinitions.Length; i++) {
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) {
				return i;
			}
		}
		return 0;
	}
}

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Material material;
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
	public Vector3 boundsData0;
	public Vector3 boundsData1;
}
