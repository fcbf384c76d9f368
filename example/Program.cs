// The start: does the engine's part (load scene 0, run frames, hand on the keys) and prints what the game computed.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

static class Program {
	const string Usage = "usage: Example [seconds] [--no-fire] [--no-move] [--no-jump] [--seed N] [--fresh]";

	static int Main (string[] args) {
		float seconds = 20f;
		bool fire = true, move = true, jump = true, fresh = false;
		int seed = 1;
		// Arguments may come in any order; a bare value is the number of seconds, and a later one
		// replaces an earlier one.
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--no-fire": fire = false; break;
			case "--no-move": move = false; break;
			case "--no-jump": jump = false; break;
			case "--fresh": fresh = true; break;
			case "--seed":
				// --seed takes the next argument; a missing or non-integer value prints the usage
				// and exits with 2.
				if (++i >= args.Length || !int.TryParse(args[i], out seed)) { Console.Error.WriteLine(Usage); return 2; }
				break;
			default:
				// Anything else must be a non-negative number in invariant format, so 7.5 is
				// accepted, while 7,5 or an unknown flag exits with 2.
				if (!float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f) {
					Console.Error.WriteLine(Usage);
					return 2;
				}
				break;
			}
		}
		// GAME_DATA_PATH is set to a folder under the temp path only when it is unset or empty.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-example-data"));
		// --fresh wipes PlayerPrefs before anything reads them, so deployments start again from
		// DeploymentUtil's default of 10.
		if (fresh)
			PlayerPrefs.DeleteAll();

		// Seeded before any scene is built, so the game's UnityEngine.Random calls start from the
		// same state for the same seed.
		UnityEngine.Random.InitState(seed);
		GameScenes.Register();
		GameScenes.StartUp();
		GameScenes.ChooseLevel();
		GameScenes.StartLevel();
		GameScenes.Play(seconds, fire, move, jump);
		// Hands off the keys and lets the level finish its end sequence (the end panel slides in 3 s after the end).
		Engine.RunSeconds(5f);

		ChallengeManager manager = GameScenes.Manager;
		HUDScript hud = GameScenes.Hud;
		EndPanel panel = GameScenes.EndPanel;
		Console.WriteLine("input:      " + seconds.ToString(CultureInfo.InvariantCulture) + " s, keys " + (move ? "arrows " : "") + (jump ? "space " : "") + (fire ? "X" : "(no fire)") + ", seed " + seed);
		Console.WriteLine("level:      " + manager.displayName + " (" + manager.selectedMode + ", goal " + manager.goalKills + " kills in " + manager.goalTime + " s)");
		Console.WriteLine("kills:      " + manager.totalKills + " (HUD " + hud.killsText.text + ")");
		Console.WriteLine("time left:  " + manager.remainingTime.ToString("0.0", CultureInfo.InvariantCulture) + " s (HUD " + hud.timeText.text + ")");
		Console.WriteLine("ammo:       HUD " + hud.ammoText.text + ", shots fired " + manager.ammoUsed);
		Console.WriteLine("shield:     HUD " + hud.shieldText.text);
		Console.WriteLine("result:     " + (!manager.isGameDone ? "still playing" : manager.result + (manager.isGameFailed ? " (player killed)" : "")) + ", end text \"" + GameObject.Find("EndText").GetComponent<Text>().text + "\"");
		Console.WriteLine("end panel:  " + (panel != null && panel.gameObject.activeInHierarchy ? (panel.isShowing ? "shown, " + State(panel.anim) : "active, not slid in yet") : "hidden"));
		// GetInt gives 0 when the key was never written.
		Console.WriteLine("unlocked:   " + GameScenes.NextLevelName + " = " + PlayerPrefs.GetInt(GameScenes.NextLevelName) + ", deployments left " + DeploymentUtil.instance.getDeploymentsLeft());
		return 0;
	}

	static string State (Animator anim) {
		// Only layer 0 of the animator is checked.
		return anim.GetCurrentAnimatorStateInfo(0).IsName("EndPanelSlideIn") ? "slid in (EndPanelSlideIn)" : "animator in another state";
	}
}
