using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InRunTests
{
	static void Log(string s) { File.AppendAllText("/tmp/inrun.log", s + "\n"); }

	[Fact]
	public void Probe() {
		GameHarness.StartRun();
		for (int i = 0; i < 2; i++) {
			Host.RunFrames(400);
			Log("POS " + Game.player.transform.position + " state " + Game.instance.State + " v " + Game.player.vehicleType + " energy " + Game.player.energy + " alt " + Game.player.altitude + " hv " + Game.player.horizontalVelocity + " paused " + Game.player.paused + " ts " + Time.timeScale + " inst " + (Game.instance != null));
		}
		foreach (string l in Host.log.Where(l => true)) Log(l);
	}
}
