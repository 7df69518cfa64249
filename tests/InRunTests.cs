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
		for (int i = 0; i < 10; i++) {
			Host.RunFrames(50);
			Log("POS " + Game.player.transform.position + " state " + Game.instance.State + " v " + Game.player.vehicleType + " energy " + Game.player.energy + " alt " + Game.player.altitude + " hv " + Game.player.horizontalVelocity);
		}
		foreach (string l in Host.log.Where(l => l.Contains("xception") || l.Contains("rror"))) Log(l);
	}
}
