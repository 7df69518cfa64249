/*
 * Turns a star total into a rank by paying each next rank's star cost in order; the stars left
 * over count toward the next rank. A current and a previous total are kept, so a rank change can
 * be shown.
 */
using System;

[Serializable]
public class RankHelper
{
	[Serializable]
	public class Rank
	{
		public int index;
		public float coeff;
		public int starsCount;
	}

	// ranks[i].starsCount is the number of stars needed to go from rank i - 1 to rank i.
	public Rank[] ranks;

	[NonSerialized] private int _stars;
	[NonSerialized] private int _previousStars;

	public int previousStarsCount {
		get {
			int rest;
			FindRank(_previousStars, out rest);
			return rest;
		}
	}

	public void SetStars(int stars, bool isPrevious) {
		_stars = stars;
		if (isPrevious) {
			_previousStars = stars;
		}
	}

	private int FindRank(int stars, out int rest) {
		int i = 0;
		rest = stars;
		// Example with costs 0, 5 and 10 and 12 stars: 12 ≥ 5 gives rank 1 with 7 left, and 7 < 10
		// stops, so the result is rank 1 with 7 left over.
		while (i + 1 < ranks.Length && rest >= ranks[i + 1].starsCount) {
			rest -= ranks[i + 1].starsCount;
			i++;
		}
		return i;
	}

	public Rank GetRank(int i) {
		return (i >= 0 && i < ranks.Length) ? ranks[i] : null;
	}

	public Rank GetCurrentRank() {
		int rest;
		return ranks[FindRank(_stars, out rest)];
	}

	public Rank GetPreviousRank() {
		int rest;
		return ranks[FindRank(_previousStars, out rest)];
	}

	public int GetCurrentStars() {
		int rest;
		FindRank(_stars, out rest);
		return rest;
	}
}
