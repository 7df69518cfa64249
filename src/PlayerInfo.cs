/*
 * Each frame, while Game.player exists, rewrites the attached GUIText with eight labelled lines of
 * player and game stats. The "0" format rounds each value to a whole number.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		if (Game.player)
		{
			// Free Fly Time is the number of seconds since riseTime. For example, riseTime 12.3 at
			// time 20 shows 8.
			guiText.text = string.Join("\n", new[]
			{
				"Horizontal speed: " + Game.player.horizontalVelocity.ToString("0"),
				"Vertical speed:     " + Game.player.verticalVelocity.ToString("0"),
				"Altitude:                  " + Game.player.altitude.ToString("0"),
				"Player Y:               " + Game.player.transform.position.y.ToString("0"),
				"Distance:               " + Game.player.distanceTraveled.ToString("0"),
				"Free Fly Time:            " + (Time.time - Game.player.riseTime).ToString("0"),
				"Energy:                   " + Game.player.energy.ToString("0"),
				"GameLength:                   " + Game.instance.Length.ToString("0"),
			});
		}
	}
}
