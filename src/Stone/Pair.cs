namespace Stone {

/// <summary>
/// A struct, so assigning or passing a pair copies both values.
/// </summary>
public struct Pair<T1, T2>
{
	public T1 A;
	public T2 B;

	public Pair(T1 a, T2 b) {
		A = a;
		B = b;
	}
}

} // Stone
