// Stand-in for the TheSocialLibs platform service (achievements and leaderboards): records what was unlocked, posted and shown.
using System.Collections.Generic;
using UnityEngine;
using TheSocialLibs;

// Global, as the scripts call it both with and without `using TheSocialLibs;`.
public static class SocialUtils {
	public static readonly List<string> UnlockedAchievements = new List<string>();
	public static readonly List<PostedScore> PostedScores = new List<PostedScore>();
	public static readonly List<string> ShownLeaderboards = new List<string>();

	static SocialUtils() {
		Engine.Resetting += () => { UnlockedAchievements.Clear(); PostedScores.Clear(); ShownLeaderboards.Clear(); };
	}

	// An achievement unlocks once.
	public static void UnlockAchievement(string achievementId) {
		if (!UnlockedAchievements.Contains(achievementId)) UnlockedAchievements.Add(achievementId);
	}

	public static void PostScore(long score, string leaderboardId) { PostedScores.Add(new PostedScore(score, leaderboardId)); }
	public static void _ShowLeaderBoard(string leaderboardId) { ShownLeaderboards.Add(leaderboardId); }
}

namespace TheSocialLibs {
	public readonly record struct PostedScore(long Score, string LeaderboardId);
}
