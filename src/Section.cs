/*
 * Base for level sections. Initialize runs once and initializes each assigned static spawner, and
 * the static helpers work out playable lengths. FrameLoad steps through the ground generator's
 * loading and then each static spawner's, stopping once SequentialFrameLoader.ForceStop is set.
 */
using System.Collections;
using UnityEngine;

public abstract class Section : Activatable
{
	public StaticSpawner[] staticSpawners;
	public abstract float Length { get;}
	public abstract GroundGenerator GroundGenerator { get;}

	public override bool Initialize()
	{
		if (base.Initialize())
		{
			foreach (var staticSpawner in staticSpawners)
			{
				if (staticSpawner != null)
					staticSpawner.Initialize();
			}
			return true;
		}
		return false;
	}

	public static CustomSection GenericToCustom(GenericSection generic)
	{
		// Only the ground generator is copied; the other CustomSection fields keep their defaults.
		var custom = CreateInstance<CustomSection>();
		custom.groundGenerator = generic.groundGenerator;
		return custom;
	}

	internal static float CalculateStartPlayLength(Section section)
	{
		var custom = section as CustomSection;
		// A CustomSection plays from stageStartPoint.x to its end, e.g. length 100 and start x 30
		// give 70; other sections use their full length.
		return custom ? (custom.Length - custom.stageStartPoint.x) :  section.Length;
	}

	internal static float CalculateEndPlayLength(Section section)
	{
		var custom = section as CustomSection;
		// Uses stageEndPoint.x for a CustomSection, and the full length for other sections.
		return custom ? custom.stageEndPoint.x : section.Length;
	}
	
	protected Section()
	{
	}
	
	public IEnumerator FrameLoad()
	{
		var groundGenerator = GroundGenerator;
		if (groundGenerator != null)
		{
			var groundGeneratorFrameLoad = groundGenerator.FrameLoad();
			while (groundGeneratorFrameLoad.MoveNext() && !SequentialFrameLoader.ForceStop)
				yield return groundGeneratorFrameLoad.Current;
			// Static spawners are loaded only when a ground generator exists.
			foreach (var staticSpawner in staticSpawners)
			{
				if (SequentialFrameLoader.ForceStop)
					break;
				if (!staticSpawner)
					continue;
				groundGeneratorFrameLoad = staticSpawner.FrameLoad();
				while (groundGeneratorFrameLoad.MoveNext() && !SequentialFrameLoader.ForceStop)
					yield return groundGeneratorFrameLoad.Current;
			}				 
		}
	}
}
