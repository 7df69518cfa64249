/*
 * Bit flags for a ground's lifecycle; OutOffScreen combines both off-screen flags.
 */
using System;

[Flags]
public enum GroundState
{
	None = 0,
	Ending = 1,
	ShouldEnd = 2,
	DisappearingFromScreen = 4,
	GroundOffScreen = 8,
	ContentsOutOffScreen = 16,
	OutOffScreen = GroundOffScreen | ContentsOutOffScreen
}
