/*
 * Initialize returns true only on its first call, and Activate once per Game.RuntimeVersion value.
 * Overrides do their own work only when the base call returns true.
 */
using UnityEngine;

public abstract class Activatable : ScriptableObject
{
	private bool _initialized = false;
	private int _runtimeVersion = -1;

	public virtual bool Initialize()
	{
		if(_initialized)
			return false;
		_initialized = true;
		return true;
	}

	public virtual bool Activate()
	{
		if (_runtimeVersion == Game.RuntimeVersion) 
			return false;
		_runtimeVersion = Game.RuntimeVersion;
		return true;
	}
}
