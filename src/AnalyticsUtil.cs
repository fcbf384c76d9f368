/*
 * Reports two custom events to Unity Analytics: one per finished level with its level, character,
 * result, mode, time and kills, and one with a user's deployments, deaths, ammo and kills.
 */
using System.Collections.Generic;

/// <summary>
/// Sends the game's custom events to the analytics service.
/// </summary>
public static class AnalyticsUtil {

	public static void registerLevelFinished (string level, string character, string result, string mode, float time, int kills) {
		UnityEngine.Analytics.Analytics.CustomEvent("LevelFinished", new Dictionary<string, object> {
			{ "level", level },
			{ "character", character },
			{ "result", result },
			{ "mode", mode },
			{ "time", time },
			{ "kills", kills }
		});
	}

	public static void registerStatsForUser (int deployments, int deaths, int ammo, int kills) {
		UnityEngine.Analytics.Analytics.CustomEvent("UserStats", new Dictionary<string, object> {
			{ "deployments", deployments },
			{ "deaths", deaths },
			{ "ammo", ammo },
			{ "kills", kills }
		});
	}
}
