/*
 * Declares the spawn contracts and base classes, and SpawnerUtil, which builds a weighted Chance
 * from items and picks items by the rolled index. A rolled index is valid only for the same
 * collection, in the same order, that the Chance was filled from. SpawnData<T> pairs a weight with
 * a prefab and gets its pool in Activate. ActivateSpawner calls Activate while building the
 * Chance, and GetInstance needs that first. Spawner holds a frequency coefficient and a runtime
 * disabled flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stone;
using UnityEngine;
using Object=UnityEngine.Object;
#region API

public interface IChanced {
	int Chance { get; }
}

public interface ISpawnData : IChanced {
	GameObject Entity { get; }
	bool Activate();
}

public abstract class Spawner : DifficultyNode {
	public abstract IEnumerator FrameLoad();
	[Info("Коэффициент", Description = "Коэффициент частоты спауна")]
	public float coefficient = 1.0f;

	[NonSerialized]
	public bool IsDisabled;

	protected int _spawnCount = 0;

	#endregion

	#region Static

	internal static Queue<IEnumerator> SpawnQueue = new Queue<IEnumerator>();

	/// <summary>
	/// Starts the enumerator at once as a coroutine on Game.instance, so it advances on Unity's
	/// coroutine schedule rather than waiting in a queue.
	/// </summary>
	internal static void AddToQueue(IEnumerator spawnEnumerator) {
		Game.instance.StartCoroutine(spawnEnumerator);
	}

	public const string instancePrefix = "inst_";

	#endregion
}

#region Spawners

namespace Spawners {
	/// <summary>
	/// Класс в котором собраны методы для выбора объектов на поле
	/// </summary>
	internal static class SpawnerUtil {
		#region Constructors / Initialize

		/// <summary>
		/// Reuses the Chance after Reset, or creates one if it is null. Weights are added in array
		/// order so each rolled index maps back to the same element, and Prepare runs only after
		/// all are added.
		/// </summary>
		internal static void CreateChances<T>(ref Chance chance, T[] iChances) where T : class, IChanced {
			if (chance == null) {
				chance = new Chance();
			} else {
				chance.Reset();
			}
			foreach (var entityData in iChances) {
				chance.Add(entityData.Chance);
			}
			chance.Prepare();
		}

		/// <summary>
		/// Builds the Chance the same way as CreateChances, and also activates each entry so its
		/// prefab pool exists before any spawn.
		/// </summary>
		internal static void ActivateSpawner<T>(ref Chance chance, T[] entityDatas) where T : class, ISpawnData {
			if (chance == null) {
				chance = new Chance();
			} else {
				chance.Reset();
			}
			foreach (var entityData in entityDatas) {
				chance.Add(entityData.Chance);
				entityData.Activate();
			}
			chance.Prepare();
		}

		#endregion

		#region StaticMethods

		/// <summary>
		/// Returns null for a null or empty collection. Otherwise it indexes with the rolled value,
		/// which assumes the Chance was built from this same array.
		/// </summary>
		internal static T GetNextObject<T>(this Chance chance, T[] entityDatas) where T : class, IChanced {
			if (entityDatas == null || entityDatas.Length == 0) {
				return null;
			}
			return entityDatas[chance.RollUnity()];
		}

		internal static T GetNextObject<T>(this Chance chance, Array<T> entityDatas) where T : class, IChanced {
			if (entityDatas == null || entityDatas.Count == 0) {
				return null;
			}
			return entityDatas.Items[chance.RollUnity()];
		}

		/// <summary>
		/// With more than one entry, rolls again until the index differs from lastIndex: a last
		/// index of 2 and a roll of 2 trigger another roll. With one entry, repeats are allowed.
		/// lastIndex is updated for the next call.
		/// </summary>
		internal static T GetNextObjectDifferent<T>(this Chance chance, List<T> entityDatas, ref int lastIndex)
			where T : class, IChanced {
			if (entityDatas == null || entityDatas.Count == 0) {
				return null;
			}
			var nextIndex = chance.RollUnity();
			if (chance.Count > 1) {
				for (; nextIndex == lastIndex; nextIndex = chance.RollUnity()) {
				}
			}
			lastIndex = nextIndex;
			return entityDatas[nextIndex];
		}

		internal static T GetNextObjectDifferent<T>(this Chance chance, T[] entityDatas, ref int lastIndex)
			where T : class, IChanced {
			if (entityDatas == null || entityDatas.Length == 0) {
				return null;
			}
			var nextIndex = chance.RollUnity();
			if (chance.Count > 1) {
				for (; nextIndex == lastIndex; nextIndex = chance.RollUnity()) {
				}
			}
			lastIndex = nextIndex;
			return entityDatas[nextIndex];
		}

		internal static T GetNextObject<T>(this Chance chance, List<T> entityDatas) where T : class, IChanced {
			if (entityDatas == null || entityDatas.Count == 0) {
				return null;
			}
			return entityDatas[chance.RollUnity()];
		}

		/// <summary>
		/// A negative index from RollUnityWithCheck means no entry passed checkData, and the result
		/// is null.
		/// </summary>
		internal static T GetNextObject<T>(this Chance chance, T[] entityDatas, Func<int, bool> checkData) where T : class, IChanced {
			if (entityDatas == null || entityDatas.Length == 0) {
				return null;
			}
			var nextIndex = chance.RollUnityWithCheck(checkData);
			return nextIndex >= 0 ? entityDatas[nextIndex] : null;
		}

		internal static T GetNextElement<T>(this Chance chance, T[] entityDatas, Func<int, bool> checkData) where T : class, IChanced {
			if (entityDatas == null || entityDatas.Length == 0) {
				return null;
			}
			var nextIndex = chance.RollUnityWithCheck(checkData);
			return nextIndex >= 0 ? entityDatas[nextIndex] : null;
		}

		/// <summary>
		/// Passes when alignment is off, when angleRange is 0 or less (no limit), or when the
		/// normal tilts within the range. A range of 30 and a 20-degree slope pass.
		/// </summary>
		internal static bool CheckGroundAlignmentAngle(bool alignToGround, ref Vector3 normal, float angleRange) {
			return ((!alignToGround) || (angleRange <= 0) || (angleRange >= Math.Abs(Vector3.Angle(Vector3.up, normal))));
		}

		/// <summary>
		/// Vector3.Angle has no sign, so the angle is negated for normals that lean toward +x. A
		/// normal leaning right by 15 degrees gives a -15-degree turn about the z axis. The
		/// rotation and flag are set only when the slope passes.
		/// </summary>
		internal static bool CheckGroundAlignmentAngle(ref Vector3 normal, float angleRange, ref Matrix4x4 rotation, ref bool rotate) {
			var angle = Vector3.Angle(Vector3.up, normal);
			if ((angleRange > 0) && (angleRange < Math.Abs(angle))) {
				return false;
			}
			if (normal.x > 0) {
				angle = -angle;
			}
			rotation = Matrix4x4.TRS(new Vector3(), Quaternion.AngleAxis(angle, Vector3.forward), Vector3.one);
			rotate = true;
			return true;
		}

		#endregion
	}
}

#endregion

#region StaticSpawners

public abstract class StaticSpawner : Spawner {
	public abstract void Spawn(Ground ground, float xStart, float xEnd);
}

#endregion

#region SpawnData

[Serializable]
public class SpawnData<T> : IChanced, ISpawnData where T : Entity {
	[Info("Шанс выставления", Description = "Шанс выставления в относительных единицах")]
	public int chance;

	[Info("Объект", Description = "Объект из ассетов для выставления на поле")]
	public GameObject entity;

	private ResourcePool<Entity> _resourcePool;
	internal T _entityPrefab;

	internal Entity GetInstance() {
		return _resourcePool.Get();
	}

	public bool Activate() {
		_entityPrefab = entity.GetComponent<T>();
		_resourcePool = entity.GetEntityPool(_entityPrefab);
		return true;
	}

	public int Chance {
		get { return chance; }
	}

	public GameObject Entity {
		get { return entity; }
	}
}

#endregion
