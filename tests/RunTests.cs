using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J3-J6, J16, J19, J20: a run from the menu
public class RunTests
{
	[Fact]
	public void Probe() {
		GameHarness.StartRun();
		Assert.True(GameHarness.RunUntil(() => GameObject.Find("btnResume") != null, 5f));
		GameHarness.Click("btnResume");
		for (int i = 0; i < 60; i++) {
			if (i % 2 == 0 && i < 40) Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began }); else Input.SetTouches();
			Host.RunFrames(15);
			Player p = Game.player;
			System.Console.WriteLine(i + " t=" + Time.time + " pos=" + p.transform.position + " e=" + p.energy + " veh=" + p.vehicleType + " alt=" + p.altitude + " onG=" + p.onGround + " dying=" + p.dying + " died=" + p.died + " tumb=" + p.tumbling + " scr=" + GameManager.currentScreen + " vel=" + p.horizontalVelocity);
		}
		foreach (string l in Host.log.Where(l => l.Contains("xception") || l.Contains("rror"))) System.Console.WriteLine(l);
	}
}
