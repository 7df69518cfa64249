// Plain stand-in of a movie file for Mobile Movie Texture: a placeholder data asset holding the movie's length in seconds.
using UnityEngine;

public class MovieClipAsset : ScriptableObject
{
	public float length = 1f;
}
