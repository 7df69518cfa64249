namespace Stone {

/// <summary>
/// Wraps an array; a plain array converts to a segment.
/// </summary>
public struct Segment<T>
{
	public T[] Array;

	public static implicit operator Segment<T>(T[] array) {
		return new Segment<T> { Array = array };
	}
}

} // Stone
