namespace Stone {

/// <summary>
/// Growable list that exposes its backing store: Items is edited in place, Count is the used part
/// and may be set, Start is a free write cursor that callers advance themselves.
/// </summary>
public sealed class Array<T>
{
	public T[] Items;
	public int Count;
	public int Start;

	public Array(int capacity) {
		Items = new T[capacity];
	}

	public void EnsureCapacity(int capacity) {
		if (Items.Length < capacity) {
			System.Array.Resize(ref Items, System.Math.Max(capacity, Items.Length * 2));
		}
	}

	public void Reset() {
		Count = 0;
		Start = 0;
	}

	public void Clear() {
		System.Array.Clear(Items, 0, Count);
		Reset();
	}

	public void Add(T item) {
		Add(ref item);
	}

	public void Add(ref T item) {
		EnsureCapacity(Count + 1);
		Items[Count++] = item;
	}

	public void AddRange(T[] items) {
		EnsureCapacity(Count + items.Length);
		System.Array.Copy(items, 0, Items, Count, items.Length);
		Count += items.Length;
	}

	public T Last() {
		return Items[Count - 1];
	}

	public T[] ToArray() {
		var result = new T[Count];
		System.Array.Copy(Items, result, Count);
		return result;
	}

	public void CopyTo(Array<T> target) {
		target.EnsureCapacity(Count);
		System.Array.Copy(Items, target.Items, Count);
		target.Count = Count;
	}
}

} // Stone
