/*
 * Stores a difficulty whose setter calls an overridable refresh hook; enabling resets non-positive
 * values to 1 without refreshing.
 */
using UnityEngine;

public class DifficultyNode : Activatable
{
	public float Difficulty
	{
		get
		{
			return this._difficulty;
		}
		set
		{
			this._difficulty = value;
			this._refreshDifficulty();
		}
	}

	protected virtual void _refreshDifficulty()
	{
	}

	protected virtual void OnEnable()
	{
		if (this._difficulty <= 0f)
		{
			this._difficulty = 1f;
		}
	}

	public float _difficulty = 1f;
}
