/*
 * Holds data only, with no playback of its own. Most single clips pair with a same-named Volume
 * field that defaults to 1. Each array of clip variants pairs with a volume array of its own, and
 * obstacle sounds are looked up by ObstaclesType with a bounds check.
 */
using UnityEngine;

/// <summary>
/// The game's sounds: each clip with its volume, the music, and the global volumes of the music,
/// noise, sound and vehicle sources.
/// </summary>
public class SoundData : ScriptableObject
{
	/// <summary>
	/// Each type's numeric value is its index into obstacleSounds and obstacleSoundsVolume, so None
	/// uses slot 0.
	/// </summary>
	public enum ObstaclesType { None, Bird, Beast, Ground, Ice, Whale, Cloud }

	public float musicVolume = 1f, noiseVolume = 1f, soundVolume = 1f, vehicleVolume = 1f;
	public AudioClip menuMusic, gameMusic, comixMusic, menuNoise;

	/// <summary>
	/// Variants of one sound each; their volume arrays are on the next line, paired by index.
	/// </summary>
	public AudioClip[] thought, hero_fall, dogGoodTip, dogBadTip;
	public float[] thoughtsVolume, hero_fallVolume, dogGoodTipVolume, dogBadTipVolume;

	// Clip and volume of each obstacle type, indexed by the type; a type past the end has no sound.
	public AudioClip[] obstacleSounds = new AudioClip[0];
	/// <summary>
	/// Both arrays start empty, so until they are filled every type gets no clip and a volume of 0.
	/// </summary>
	public float[] obstacleSoundsVolume = new float[0];

	public AudioClip assemblyVehicle, bonusVehicleLose, boost, cloudPuff, crashIce, finalFall,
		finalMusic, frozen, fruit2Bonus, fruit3Bonus, gear, geyser, geyserJump, grass, gyro_birdthrower,
		gyro_pogo, gyro_skis, gyro_wheels, gyroplane, hero_bolt, hero_crash, hero_death, hero_food,
		hero_tap, hero_tumbling, hover_ram, hover_ram2, hover_ram3, hovercraft, ice, jackdaw, menuAppear,
		menuDisappear, ornithopter, pepper, plane, rocket, sand, showMissionComplite, showNextRank,
		starsBlink, stonesurf, takeIdiaCluster, useMedicine, water;
	public float assemblyVehicleVolume = 1f, bonusVehicleLoseVolume = 1f, boostVolume = 1f,
		cloudPuffVolume = 1f, crashIceVolume = 1f, finalFallVolume = 1f, finalMusicVolume = 1f,
		frozenVolume = 1f, fruit2BonusVolume = 1f, fruit3BonusVolume = 1f, gearVolume = 1f,
		geyserVolume = 1f, geyserJumpVolume = 1f, grassVolume = 1f, gyro_birdthrowerVolume = 1f,
		gyro_pogoVolume = 1f, gyro_skisVolume = 1f, gyro_wheelsVolume = 1f, gyroplaneVolume = 1f,
		hero_boltVolume = 1f, hero_crashVolume = 1f, hero_deathVolume = 1f, hero_foodVolume = 1f,
		hero_tapVolume = 1f, hero_tumblingVolume = 1f, hover_ramVolume = 1f, hover_ram2Volume = 1f,
		hover_ram3Volume = 1f, hovercraftVolume = 1f, iceVolume = 1f, jackdawVolume = 1f,
		menuAppearVolume = 1f, menuDisappearVolume = 1f, ornithopterVolume = 1f, pepperVolume = 1f,
		planeVolume = 1f, rocketVolume = 1f, sandVolume = 1f, showMissionCompliteVolume = 1f,
		showNextRankVolume = 1f, starsBlinkVolume = 1f, stonesurfVolume = 1f, takeIdiaClusterVolume = 1f,
		useMedicineVolume = 1f, waterVolume = 1f;

	public AudioClip GetObstacleSound(ObstaclesType type) {
		// The enum cast to int gives the slot; for example, Whale is 5, so it needs at least six
		// clips or it gets null.
		return (int)type < obstacleSounds.Length ? obstacleSounds[(int)type] : null;
	}

	public float GetObstacleSoundVolume(ObstaclesType type) {
		// A missing volume reads as 0, so a missing entry is silent rather than at full volume.
		return (int)type < obstacleSoundsVolume.Length ? obstacleSoundsVolume[(int)type] : 0f;
	}
}
