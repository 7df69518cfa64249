using System;

/// <summary>
/// Place of a ground piece in its layer: first, inner or last.
/// </summary>
[Flags]
public enum GroundPosition
{
	Start = 1,
	Middle = 2,
	End = 4
}
