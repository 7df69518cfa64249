/*
 * Checks two rules directly, without running a game: the phase shuffle over fifty fixed seeds, and
 * weighted picking over 200 draws, using a small IChanced stub whose Chance is its weight field.
 */
using System.Collections.Generic;
using Spawners;
using Stone;
using UnityEngine;
using Xunit;

// rules of the first commit that the jobs rest on: the phase order of a run, the weighted picks of the spawners
public class RuleTests
{
	class Weighted : IChanced
	{
		public int weight;
		public int Chance { get { return weight; } }
	}

	static Phase NewPhase(int minIndex) {
		Phase phase = ScriptableObject.CreateInstance<Phase>();
		phase.MinIndex = minIndex;
		return phase;
	}

	[Fact]
	public void RandomizedPhasesAreAPermutationWithEachPhaseNoEarlierThanItsMinIndex() {
		Phase[] phases = { NewPhase(3), NewPhase(1), NewPhase(2), NewPhase(1) };
		for (int seed = 0; seed < 50; seed++) {
			Random.seed = seed;
			Phase[] result = new Phase[phases.Length];
			GameManager.RandomizePhases(phases, result);
			Assert.Equal(new HashSet<Phase>(phases), new HashSet<Phase>(result));
			for (int i = 0; i < result.Length; i++) {
				// Slots count from zero and MinIndex from one, so a phase with MinIndex 3 may sit
				// only in slot 2 or 3.
				Assert.True(result[i].MinIndex <= i + 1, "phase with MinIndex " + result[i].MinIndex + " at slot " + i);
			}
		}
	}

	[Fact]
	public void SpawnerPicksFollowTheWeightsAndNeverRepeatWhenAskedForADifferentOne() {
		Weighted[] entries = { new Weighted { weight = 0 }, new Weighted { weight = 5 }, new Weighted { weight = 5 } };
		Chance chance = null;
		SpawnerUtil.CreateChances(ref chance, entries);
		int last = -1;
		Weighted previous = null;
		for (int i = 0; i < 200; i++) {
			Weighted picked = chance.GetNextObjectDifferent(entries, ref last);
			Assert.NotSame(entries[0], picked);
			Assert.Same(entries[last], picked);
			// Entry 0 has weight 0 and is never picked, so each draw must alternate between
			// entries 1 and 2.
			Assert.NotSame(previous, picked);
			previous = picked;
		}
		Assert.Null(chance.GetNextObject(entries, index => false));
	}
}
