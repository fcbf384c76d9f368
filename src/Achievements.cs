using UnityEngine;
using TheSocialLibs;

/// <summary>
/// Unlockable rewards. Each ID name is the PlayerPrefs key its unlock writes: weapons match the
/// constants below, characters match CharSelectionScript, modes are the endless sectors.
/// </summary>
public static class Achievements {

	public enum Type {
		WEAPON, CHARACTER, MODE
	}

	public enum ID {
		Flamethrower, GrenadeLauncher, Lasergun, Machinegun, Magnum, Minigun, RocketLauncher, Shotgun,
		Lillith, Alien, Robot, Commando, Scientist, Colonel,
		MayanEndless, DesertEndless, SkycraperEndless, SpaceEndless
	}

	public const string flamethrower = "Flamethrower";
	public const string grenade = "GrenadeLauncher";
	public const string laser = "Lasergun";
	public const string machinegun = "Machinegun";
	public const string magnum = "Magnum";
	public const string minigun = "Minigun";
	public const string rocketlauncher = "RocketLauncher";
	public const string shotgun = "Shotgun";

	/// <summary>
	/// Every unlockable weapon, in the order the endless weapon pool is built.
	/// </summary>
	public static readonly string[] achieve = {
		flamethrower, grenade, laser, machinegun, magnum, minigun, rocketlauncher, shotgun
	};

	/// <summary>
	/// Kill totals that unlock a platform achievement, named "Kills" + total (e.g. Kills500).
	/// </summary>
	public static readonly int[] killMilestones = { 100, 500, 1000, 5000 };

	/// <summary>
	/// Unlocks every kill-total achievement the saved kills have reached; only on Android and
	/// iPhone, where the platform services exist.
	/// </summary>
	public static void checkIfScoreAchievementWasAchieved () {
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		int kills = StatsUtil.getStat(ShowStat.Statistic.KILLS);
		foreach (int milestone in killMilestones) {
			if (kills >= milestone)
				SocialUtils.UnlockAchievement("Kills" + milestone);
		}
	}
}
