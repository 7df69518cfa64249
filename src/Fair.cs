/// <summary>
/// Ornithopter fairing levels; each level adds its part to those of the levels below.
/// </summary>
public enum Fair
{
	nose = 1,
	wind = 2,
	tail3 = 3
}
