// The start: does the host's part (register the two levels, load level 0, run frames) and no more.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	// level 0: logos, intro movie, loading; level 1: the menu with the UI, GameManager and the main camera
	public static void RegisterLevels() {
		Host.RegisterLevel(0, "Levels/Level0/Camera", "Levels/Level0/IntoVideoScreen");
		Host.RegisterLevel(1, "Levels/Level1/Main Camera", "Levels/Level1/UI Root");
	}

	public static int Main(string[] args) {
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60f;
		RegisterLevels();
		Host.Start(0);
		Host.Run(seconds);
		Console.WriteLine("ran " + Time.frameCount + " frames, " + Time.realtimeSinceStartup.ToString("0.0", CultureInfo.InvariantCulture) + " s" + (Host.quitRequested ? ", quit" : ""));
		return 0;
	}
}
