/*
 * Maps spawners to difficulty multipliers: Activate writes each listed coefficient into its
 * spawner's Difficulty, skipping null arrays, entries and spawners. A coefficient of zero or below
 * falls back to 1.
 */
using UnityEngine;
using System;

/// <summary>
/// Таблица с настройками сложности.
/// </summary>
public class Difficulty : ScriptableObject {

	[Stone.Info("Статические спаунеры")]
	public StaticSpawnerCoefficient[] staticSpawners;

	[Stone.Info("Динамические спаунеры")]
	public DynamicSpawnerCoefficient[] dynamicSpawners;

	public class Coefficient<T> {
		public T Item;
		/// <summary>
		/// Example: Coef 1.5 sets Difficulty 1.5, while Coef 0 or -2 sets 1.
		/// </summary>
		public float Coef = 1f;
	}

	[Serializable]
	public sealed class StaticSpawnerCoefficient : Coefficient<StaticSpawner> { }
	[Serializable]
	public sealed class DynamicSpawnerCoefficient : Coefficient<DynamicSpawner> { }

	public void Activate() {

		if(staticSpawners != null)
			foreach (StaticSpawnerCoefficient item in staticSpawners) {
				if(item != null && item.Item != null)
					item.Item.Difficulty = item.Coef > 0 ? item.Coef : 1;
			}
		if(dynamicSpawners != null)
			foreach (DynamicSpawnerCoefficient item in dynamicSpawners) {
				if(item != null && item.Item != null)
					item.Item.Difficulty = item.Coef > 0 ? item.Coef : 1;
		}
	}
}
