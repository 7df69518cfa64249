// Plain stand-in of 2D Toolkit's sprite animation library: a data asset holding named clips of frames.
using System;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name) {
		for (int i = 0; i < clips.Length; i++) {
			if (clips[i] != null && clips[i].name == name) {
				return i;
			}
		}
		return -1;
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public string eventInfo = "";
}
