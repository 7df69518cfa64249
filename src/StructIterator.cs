/// <summary>
/// Visits one item by reference; returning true stops the walk.
/// </summary>
public delegate bool StructIterator<T>(ref T item, int index);
