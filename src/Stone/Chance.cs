namespace Stone {

using System;
using System.Collections.Generic;

/// <summary>
/// Weighted random index: Reset, Add one weight per candidate in order, Prepare, then roll. An
/// index is picked with probability weight / total; a weight of 0 is never picked.
/// </summary>
public sealed class Chance
{
	private readonly List<int> _weights = new List<int>();
	private int _total;

	public int Count {
		get { return _weights.Count; }
	}

	public void Reset() {
		_weights.Clear();
		_total = 0;
	}

	public void Add(int weight) {
		_weights.Add(weight);
	}

	public void Prepare() {
		_total = 0;
		foreach (var weight in _weights) {
			_total += weight;
		}
	}

	/// <summary>
	/// Returns -1 when the total weight is 0.
	/// </summary>
	public int RollUnity() {
		return _pick(_weights, _total);
	}

	/// <summary>
	/// Rolls until check accepts an index, leaving out each refused one; -1 once none is left.
	/// </summary>
	public int RollUnityWithCheck(Func<int, bool> check) {
		var weights = new List<int>(_weights);
		var total = _total;
		while (total > 0) {
			var index = _pick(weights, total);
			if (check(index)) {
				return index;
			}
			total -= weights[index];
			weights[index] = 0;
		}
		return -1;
	}

	private static int _pick(List<int> weights, int total) {
		if (total <= 0) {
			return -1;
		}
		var roll = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < weights.Count; i++) {
			roll -= weights[i];
			if (roll < 0) {
				return i;
			}
		}
		return -1;
	}
}

} // Stone
