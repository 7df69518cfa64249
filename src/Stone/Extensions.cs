namespace Stone {

using System;
using System.Collections.Generic;

public static class Extensions
{
	public static T FirstOrDefault<T>(this IEnumerable<T> source) {
		foreach (var item in source) {
			return item;
		}
		return default(T);
	}

	public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) {
		foreach (var item in source) {
			if (predicate(item)) {
				return item;
			}
		}
		return default(T);
	}

	public static T LastOrDefault<T>(this IList<T> source, Func<T, bool> predicate) {
		for (int i = source.Count - 1; i >= 0; i--) {
			if (predicate(source[i])) {
				return source[i];
			}
		}
		return default(T);
	}

	/// <summary>
	/// Removes item i in constant time by moving the last item into its slot; order is not kept.
	/// </summary>
	public static void SwapRemove<T>(this List<T> list, int index) {
		var last = list.Count - 1;
		list[index] = list[last];
		list.RemoveAt(last);
	}

	/// <summary>
	/// Moves from toward to by the fraction t, never past it.
	/// </summary>
	public static float LerpTill(this float from, float t, float to) {
		return UnityEngine.Mathf.Lerp(from, to, t);
	}
}

} // Stone
