namespace Stone {

/// <summary>
/// A run of an array starting at Offset; a plain array converts to a segment over all of it.
/// </summary>
public struct Segment<T>
{
	public T[] Array;
	public int Offset;

	public static implicit operator Segment<T>(T[] array) {
		return new Segment<T> { Array = array };
	}
}

} // Stone
