/*
 * Bit flags, so one value can hold a set of foods; Any holds all seven.
 */
using System;

[Flags]
public enum FoodType
{
	None = 0,
	Apple = 1,
	Banana = 2,
	Blackberry = 4,
	Cherry = 8,
	Orange = 16,
	Watermelon = 32,
	Hamburger = 64,
	Any = Apple | Banana | Blackberry | Cherry | Orange | Watermelon | Hamburger
}
