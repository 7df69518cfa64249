namespace Stone {

using System;
using System.Collections.Generic;

/// <summary>
/// Object pool: Get reuses an idle item or makes a new one with the factory; Return makes it idle
/// again. Count, ForEach and Clear act on the idle items only.
/// </summary>
public sealed class ResourcePool<T>
{
	private readonly Func<T> _factory;
	private readonly Stack<T> _idle;

	public ResourcePool(Func<T> factory, int capacity = 16, int preallocate = 0) {
		_factory = factory;
		_idle = new Stack<T>(capacity);
		for (int i = 0; i < preallocate; i++) {
			_idle.Push(factory());
		}
	}

	public int Count {
		get { return _idle.Count; }
	}

	public T Get() {
		return _idle.Count > 0 ? _idle.Pop() : _factory();
	}

	public void Return(T item) {
		_idle.Push(item);
	}

	public void ForEach(Action<T> action) {
		foreach (var item in _idle) {
			action(item);
		}
	}

	public void Clear() {
		_idle.Clear();
	}
}

} // Stone
