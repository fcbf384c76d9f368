/*
 * Drives one level at a time through a scripted engine and checks what the player sees, what is
 * saved and what is reported. Each test edits the level prefab's ChallengeManager through Load or
 * Started, then advances simulated time with RunSeconds or RunFrames and asserts on scene objects,
 * texts, PlayerPrefs, stats and the social and analytics records. Edits made through Data stay on
 * the prefab for later loads in the same test, so a later Started() with no argument reuses the
 * earlier goals and mode. Scene builders registered here hold for the rest of the test, since the
 * base class resets the engine for each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = ChallengeManager.LevelMode;

/// <summary>A level from brief to end panel, on level data each test sets before the game scene loads.</summary>
public class LevelTests : GameTest {
	/// <summary>
	/// The prefab's component rather than the loaded scene's manager, so a change here is seen by
	/// every later load in the same test.
	/// </summary>
	static ChallengeManager Data { get { return GameScenes.Level.GetComponent<ChallengeManager>(); } }
	/// <summary>
	/// Reads the Text of a named object; the object has to exist at the time of the call.
	/// </summary>
	static string TextOf (string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	/// <summary>
	/// Expected strings go through the language manager so assertions follow the loaded translation
	/// rather than fixed text.
	/// </summary>
	static string Lang (string key) { return SmartLocalization.LanguageManager.Instance.GetTextValue(key); }
	static int Deployments { get { return DeploymentUtil.instance.getDeploymentsLeft(); } }

	/// <summary>Sets the level prefab's data, then loads the game scene (through the menus the first time, like a player).</summary>
	static ChallengeManager Load (Action<ChallengeManager> set = null) {
		// The callback has to run before the scene loads, or the level would be built from the old
		// values.
		if (set != null)
			set(Data);
		// With no level chooser yet, the player's route is taken: start-up, then choosing the
		// level; later loads only reload the game scene.
		if (GameScenes.Chooser == null) {
			GameScenes.StartUp();
			GameScenes.ChooseLevel();
		} else {
			Engine.LoadScene(Scenes.GameScene);
		}
		return GameScenes.Manager;
	}

	/// <summary>
	/// One second after pressing start is past the intro timeline traced in
	/// StartTeleportsThePlayerInAndOpensTheFirstPortal: the brief is gone by 0.7 s, the player
	/// shows by 0.85 s and the first spawner exists by 0.95 s.
	/// </summary>
	static ChallengeManager Started (Action<ChallengeManager> set = null) {
		ChallengeManager m = Load(set);
		GameScenes.StartLevel();
		Engine.RunSeconds(1f);
		return m;
	}

	/// <summary>Adds objects to the game scene after the example's own (the scene's builder is wrapped).</summary>
	static void AddToGameScene (Action extra) {
		// The wrapper calls BuildGameScene itself rather than the previous registration, so a
		// second AddToGameScene in one test would drop the first one's extra objects.
		Engine.RegisterScene(Scenes.GameScene, () => { GameScenes.BuildGameScene(); extra(); });
	}

	/// <summary>
	/// Registers a scene that holds only a "Blank" object, so a test can check that the scene was
	/// loaded without building its real content.
	/// </summary>
	static void EmptyScene (int scene) { Engine.RegisterScene(scene, () => GameScenes.Obj("Blank")); }

	static int ActiveMessages (string text) {
		// Counts messages currently showing this text; the highscore test uses it to see that the
		// new-highscore message appears exactly once.
		return UnityEngine.Object.FindObjectsOfType<Message>().Count(msg => msg.GetComponent<Text>().text == text);
	}

	[Fact]
	public void BriefFillsEachModesTemplateOrTheOverrideKey () {
		// With the prefab's own goals (5 kills, 20 seconds) and portalTouches set to 3, each mode
		// fills its template, e.g. TimeLimit gives "Kill 5 bugs in less than 20 seconds."
		var briefs = new (Mode mode, string text)[] {
			(Mode.TimeLimit, "Kill 5 bugs in less than 20 seconds."), (Mode.Survival, "Survive for 20 seconds."),
			(Mode.EnemyKills, "Kill 5 bugs."), (Mode.AmmoLimit, "Kill 5 bugs before your ammo runs out."),
			(Mode.PortalTouch, "Hold out for 20 seconds. The mission fails if bugs enter the portals 3 times.")
		};
		foreach (var brief in briefs) {
			ChallengeManager m = Load(d => { d.selectedMode = brief.mode; d.portalTouches = 3; });
			Assert.Equal(brief.text, TextOf("BriefText"));
			// The MissionBrief property has to hold the same filled text as the on-screen label.
			Assert.Equal(brief.text, m.MissionBrief);
		}
		// With the override on, MissionBrief is used as a localization key, so the label shows
		// that key's translation; the PortalTouch mode left from the loop does not matter.
		Load(d => { d.overrideMissionBrief = true; d.MissionBrief = "LevelDescription.Tutorial"; });
		Assert.Equal(Lang("LevelDescription.Tutorial"), TextOf("BriefText"));
	}

	[Fact]
	public void StartTeleportsThePlayerInAndOpensTheFirstPortal () {
		ChallengeManager m = Load();
		StartPanel start = GameScenes.Find<StartPanel>();
		// The start button stays disabled until 0.7 s after loading, and nothing plays or records
		// before StartGame.
		Assert.False(start.buton.enabled);
		Engine.RunSeconds(0.7f);
		Assert.True(start.buton.enabled);
		Assert.False(m.isGamePlaying || Everyplay.IsRecording());
		start.StartGame();
		PlayerScript p = GameScenes.Player;
		// StartGame starts play and recording together.
		Assert.True(m.isGamePlaying && Everyplay.IsRecording());
		// Timeline after start: the brief animator is in MainBriefOut at 0.4 s and PanelBrief is
		// gone by 0.7 s.
		Engine.RunSeconds(0.4f);
		Assert.Equal("MainBriefOut", GameObject.Find("BriefPanel").GetComponent<Animator>().currentState);
		Engine.RunSeconds(0.3f);
		Assert.Null(GameObject.Find("PanelBrief"));
		// The player sprite stays hidden until between 0.7 s and 0.85 s, arriving with a full
		// shield shown as "100%".
		Assert.False(p.spriteRenderer.enabled);
		Engine.RunSeconds(0.15f);
		Assert.True(p.spriteRenderer.enabled);
		Assert.Equal(100f, p.currentShieldPoints);
		Assert.Equal("100%", GameScenes.Hud.shieldText.text);
		// The first spawner appears between 0.85 s and 0.95 s, after the player.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<EnemySpawner>());
		Engine.RunSeconds(0.1f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemySpawner>());
	}

	[Fact]
	public void TimeLimitClearsOnGoalKillsInTimeAndFailsWhenTimeRunsOut () {
		// Started has already used 1 of the 3 seconds.
		ChallengeManager m = Started(d => { d.goalKills = 3; d.goalTime = 3f; });
		// Two of three kills at 1.5 s: still running.
		m.totalKills = 2;
		Engine.RunSeconds(0.5f);
		Assert.False(m.isGameDone);
		m.totalKills = 3;
		Engine.RunSeconds(0.5f);
		// The goal was reached 0.5 s before this death, and the level still ends cleared rather
		// than failed.
		m.setFailedLevelByKill();
		Engine.RunSeconds(0.7f);
		Assert.True(m.isGameDone && !m.isGameFailed);
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);
		Assert.Equal(Lang("InGame.MissionCompleted"), TextOf("EndText"));

		// The prefab still holds 3 kills in 3 seconds; passing the goal (4 of 3) clears as well.
		m = Started();
		m.totalKills = 4;
		Engine.RunSeconds(3f);
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);

		// Two kills: not done at 2.8 s and done by 4.3 s, once the 3 s are out; a timeout ends as
		// played with the failure text.
		m = Started();
		m.totalKills = 2;
		Engine.RunSeconds(1.8f);
		Assert.False(m.isGameDone);
		Engine.RunSeconds(1.5f);
		Assert.True(m.isGameDone);
		Assert.Equal(ChallengeManager.ChallengeResult.played, m.result);
		Assert.Equal(Lang("InGame.MissionFailed"), TextOf("EndText"));
	}

	[Fact]
	public void SurvivalPortalTouchAndBodyGuardClearAfterGoalTimeAndFailOnDeath () {
		foreach (Mode mode in new[] { Mode.Survival, Mode.PortalTouch, Mode.BodyGuard }) {
			// Goal time 2 s, of which Started used 1 s.
			ChallengeManager m = Started(d => { d.selectedMode = mode; d.goalTime = 2f; });
			Engine.RunSeconds(0.8f);
			// Still played at 1.8 s; cleared by 2.2 s, once the goal time has passed.
			Assert.Equal(ChallengeManager.ChallengeResult.played, m.result);
			Engine.RunSeconds(0.4f);
			Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);
			Engine.RunSeconds(1.1f);
			// The end state and the completed text follow 1.1 s after the result turned cleared.
			Assert.True(m.isGameDone && !m.isGameFailed);
			Assert.Equal(Lang("InGame.MissionCompleted"), TextOf("EndText"));

			m = Started();
			// A death before the goal time fails the level at once, and running 3 s past the goal
			// time does not turn it into cleared.
			m.setFailedLevelByKill();
			Assert.True(m.isGameFailed);
			Assert.Equal(ChallengeManager.ChallengeResult.played, m.result);
			Assert.Equal(Lang("InGame.MissionFailed"), TextOf("EndText"));
			Engine.RunSeconds(3f);
			Assert.Equal(ChallengeManager.ChallengeResult.played, m.result);
		}
	}

	[Fact]
	public void KillModesClearOnGoalKillsAndFailOnDeath () {
		foreach (Mode mode in new[] { Mode.EnemyKills, Mode.AmmoLimit, Mode.BossBattle }) {
			// goalTime is set to 1 s to show that time does not end these modes: with 2 of 3 kills
			// the level is still running after 3 s.
			ChallengeManager m = Started(d => { d.selectedMode = mode; d.goalKills = 3; d.goalTime = 1f; });
			m.totalKills = 2;
			Engine.RunSeconds(2f);
			Assert.False(m.isGameDone);
			// The third kill finishes the level within 1.1 s.
			m.totalKills = 3;
			Engine.RunSeconds(1.1f);
			Assert.True(m.isGameDone);
			Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);

			m = Started();
			m.setFailedLevelByKill();
			Assert.True(m.isGameFailed);
			Assert.Equal(Lang("InGame.MissionFailed"), TextOf("EndText"));
		}
	}

	/// <summary>An endless level needs the endless end panel beside the standard one (each removes itself in the other's mode).</summary>
	static void EndlessScene () {
		// The endless test expects ChallengesButton to be gone at the start, NextButton to be gone
		// at the end and MenuButton to stay, so both panels and the CheckLevelMode buttons are
		// built here.
		AddToGameScene(() => {
			GameObject end = GameScenes.UI("EndlessPanel", GameObject.Find("EndCanvas"));
			GameScenes.Add<Animator>(end);
			GameScenes.Add<EndPanelEndless>(end);
			GameScenes.UI("StatsPanel", end);
			GameObject buttons = GameScenes.UI("ButtonsPanel", end);
			GameScenes.Add<HorizontalLayoutGroup>(buttons);
			GameScenes.Add<NextLevel>(GameScenes.UI("NextButton", buttons));
			GameScenes.Add<CheckLevelMode>(GameScenes.UI("ChallengesButton", buttons));
			GameScenes.Add<CheckLevelMode>(GameScenes.UI("MenuButton", buttons));
		});
	}

	[Fact]
	public void EndlessShowsTheHighscoreOnceAndEndsClearedOnDeathPostingTheScore () {
		EndlessScene();
		// On Android the posted score carries AndroidLeaderboardId, as asserted below.
		Engine.SetPlatform(RuntimePlatform.Android);
		// The saved best of 2 comes back as InitialHighscore for this level.
		Settings.setHSMayanEndless(2);
		Action<ChallengeManager> jungleEndless = d => { d.selectedMode = Mode.Endless; d.displayName = "Jungle Endless"; d.AndroidLeaderboardId = "JungleBoard"; d.maximumEnemies = 0; };
		ChallengeManager m = Started(jungleEndless);
		Assert.Equal(2, m.InitialHighscore);
		// The standard end panel and ChallengesButton remove themselves in endless mode.
		Assert.Null(GameObject.Find("EndPanel"));
		Assert.Null(GameObject.Find("ChallengesButton"));
		// Equalling the best (2) gives no new-highscore message; passing it (3) shows the message
		// once within 0.4 s.
		m.totalKills = 2;
		Engine.RunFrames(2);
		Assert.Equal(0, ActiveMessages(Lang("InGame.NewHighscore")));
		m.totalKills = 3;
		Engine.RunSeconds(0.4f);
		Assert.Equal(1, ActiveMessages(Lang("InGame.NewHighscore")));
		// Endless has no time or kill goal: still running after about 66 s, that is 1 s from
		// Started, two frames, 0.4 s and 65 s.
		Engine.RunSeconds(65f);
		Assert.False(m.isGameDone);
		// A death ends an endless run as cleared rather than failed, and the text gives the kills
		// and the elapsed 01:06.
		m.setFailedLevelByKill();
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);
		Assert.False(m.isGameFailed);
		Assert.Equal("You killed 3 enemies in 01:06", TextOf("EndText"));
		Engine.RunSeconds(4.5f);
		Assert.True(m.panel is EndPanelEndless && m.panel.isShowing);
		Assert.Equal("EndlessPanelSlideIn", m.panel.anim.currentState);
		// Every score posted is 3 on JungleBoard.
		Assert.NotEmpty(SocialUtils.PostedScores);
		Assert.All(SocialUtils.PostedScores, s => Assert.Equal(new TheSocialLibs.PostedScore(3, "JungleBoard"), s));
		int posts = SocialUtils.PostedScores.Count;
		Assert.Null(GameObject.Find("NextButton"));
		Assert.NotNull(GameObject.Find("MenuButton"));
		// Still the default 10 deployments: dying in endless spends none.
		Assert.Equal(10, Deployments);

		// The best of 3 is now saved, so the score counter starts at "0003"; one kill uses the
		// singular "enemy", and a score below the best posts nothing new.
		m = Started();
		Assert.Equal(3, m.InitialHighscore);
		Assert.Equal("0003", TextOf("ScoreText"));
		m.totalKills = 1;
		m.setFailedLevelByKill();
		Assert.StartsWith("You killed 1 enemy in ", TextOf("EndText"));
		Engine.RunSeconds(4.5f);
		Assert.Equal(posts, SocialUtils.PostedScores.Count);

		// After a restart the best is still 3, because PlayerPrefs live in the test's own folder.
		Restart();
		m = Started(jungleEndless);
		Assert.Equal(3, m.InitialHighscore);
		Assert.Equal("0003", TextOf("ScoreText"));
	}

	[Fact]
	public void ClearingUnlocksTheLevelsAndEachRewardOnce () {
		Engine.SetPlatform(RuntimePlatform.Android);
		// Each reward kind is paired with the Settings getter that reads its status.
		var rewards = new (Achievements.Type type, Achievements.ID id, Func<string, int> status)[] {
			(Achievements.Type.WEAPON, Achievements.ID.Flamethrower, Settings.getWeaponStatus),
			(Achievements.Type.CHARACTER, Achievements.ID.Robot, Settings.getCharStatus),
			(Achievements.Type.MODE, Achievements.ID.MayanEndless, Settings.getModeStatus)
		};
		foreach (var reward in rewards) {
			Sprite art = GameScenes.Blank(8, 8);
			Action<ChallengeManager> set = d => {
				// Of the null, empty and named entries, only the named level gets its pref set to
				// 1; no key "" is written.
				d.selectedMode = Mode.EnemyKills; d.goalKills = 1; d.levelsToUnlock = new List<string> { null, "", GameScenes.NextLevelName };
				d.unlockAchievement = true; d.achievementType = reward.type; d.achievementID = reward.id;
				d.unlockText = "Tutorial.Finished"; d.unlockImage = art; d.AndroidAchievement = "FirstClear";
			};
			// Round 0 clears once and shows the unlock panel with its text and image; in round 1
			// the reward is already owned, so no unlock panel appears and the end panel shows
			// within 5 s.
			for (int round = 0; round < 2; round++) {
				ChallengeManager m = Started(set);
				m.totalKills = 1;
				Engine.RunSeconds(round == 0 ? 0.5f : 5f);
				Assert.Equal(1, reward.status(reward.id.ToString()));
				Assert.Equal(1, PlayerPrefs.GetInt(GameScenes.NextLevelName));
				Assert.False(PlayerPrefs.HasKey(""));
				Assert.Equal(round == 0, m.unlockPanel.activeSelf);
				Assert.Equal(round == 1, m.panel.isShowing && m.endPanel.activeSelf);
				if (round == 0) {
					Assert.Equal(Lang("Tutorial.Finished"), TextOf("UnlockText"));
					Assert.Same(art, m.unlockPanel.GetComponentInChildren<Image>().sprite);
				}
			}
			// The platform achievement stays a single entry across both rounds and all three
			// rewards.
			Assert.Equal(new[] { "FirstClear" }, SocialUtils.UnlockedAchievements);
		}
	}

	[Fact]
	public void EndSlidesInThePanelSavesStatsOnceAndSendsAnalytics () {
		ChallengeManager m = Started(d => { d.selectedMode = Mode.EnemyKills; d.goalKills = 2; });
		m.totalKills = 2;
		m.ammoUsed = 7;
		Engine.RunSeconds(1.2f);
		// The victory message slides in by 1.2 s and the end panel by 4.2 s, played once, over a
		// half-alpha fade.
		Assert.Equal("EndMessageVictorySlideIn", GameObject.Find("EndMessage").GetComponent<Animator>().currentState);
		Engine.RunSeconds(3f);
		Assert.True(m.panel.isShowing);
		Assert.Equal("EndPanelSlideIn", m.panel.anim.currentState);
		Assert.Equal(1, m.panel.anim.playCount);
		Assert.Equal(0.5f, GameObject.Find("Fade").GetComponent<SpriteRenderer>().color.a);
		// Stats are read after CallEndState: 2 kills, 7 ammo, no deaths, one LevelFinished event
		// with these values, and recording stopped.
		m.panel.CallEndState();
		Assert.Equal(2, StatsUtil.getStat(ShowStat.Statistic.KILLS));
		Assert.Equal(7, StatsUtil.getStat(ShowStat.Statistic.AMMO));
		Assert.Equal(0, StatsUtil.getStat(ShowStat.Statistic.DEATHS));
		var sent = Assert.Single(UnityEngine.Analytics.Analytics.SentEvents, e => e.name == "LevelFinished");
		Assert.Equal(new object[] { "Jungle 1", "Lillith", "cleared", "EnemyKills", 2 },
			new[] { "level", "character", "result", "mode", "kills" }.Select(k => sent.data[k]));
		Assert.False(Everyplay.IsRecording());

		// Same EnemyKills data; a death counts one death and one deployment stat and leaves 9 of
		// the 10 deployments.
		m = Started();
		m.setFailedLevelByKill();
		Engine.RunSeconds(1.5f);
		Assert.Equal(new[] { 1, 1, 9 }, new[] { StatsUtil.getStat(ShowStat.Statistic.DEATHS), StatsUtil.getStat(ShowStat.Statistic.DEPLOYMENTS), Deployments });

		EmptyScene(Scenes.EndingScene);
		// On the final level the fade goes to full alpha within 3 s, no end panel shows, and the
		// ending scene is loaded 3.5 s later.
		m = Started(d => d.isFinalLevel = true);
		m.totalKills = 2;
		Engine.RunSeconds(3f);
		Assert.Equal(1f, GameObject.Find("Fade").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.False(m.panel.isShowing);
		Engine.RunSeconds(3.5f);
		Assert.Equal(Scenes.EndingScene, Application.loadedLevel);
	}

	[Fact]
	public void AfterTheEndRetryMenuAndNextLevelLoadTheirScenes () {
		// The level prefab is registered under the next level's asset path so the NextLevel button
		// has something to load.
		Engine.RegisterAsset("Prefabs/Levels/" + GameScenes.NextLevelName, GameScenes.Level);
		ChallengeManager m = Started();
		Assert.Null(GameObject.Find("MenuButton"));
		m.setFailedLevelByKill();
		Engine.RunSeconds(3.5f);
		Assert.NotNull(GameObject.Find("NextButton"));
		// The retry loads a new manager; 9 are left because the death spent one and the retry
		// spent none.
		m.panel.RetryLevel();
		Engine.RunFrames(2);
		Assert.NotSame(m, GameScenes.Manager);
		Assert.Equal(9, Deployments);

		m = GameScenes.Manager;
		// With no deployments left, a retry keeps the same scene and shows the support canvas with
		// "0".
		DeploymentUtil.instance.removeDeployments(9);
		GameScenes.StartLevel();
		m.setFailedLevelByKill();
		Engine.RunSeconds(3.5f);
		m.panel.RetryLevel();
		Engine.RunFrames(2);
		Assert.Same(m, GameScenes.Manager);
		Assert.True(GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled);
		Assert.Equal("0", TextOf("DeploymentsLeftNumber"));
		// With the no_ads pref set, a retry goes ahead at zero and the count stays 0.
		PlayerPrefs.SetInt("no_ads", 1);
		m.panel.RetryLevel();
		Engine.RunFrames(2);
		Assert.NotSame(m, GameScenes.Manager);
		Assert.Equal(0, Deployments);

		m = Started();
		// A cleared level offers ChallengesButton instead of NextButton, and it leads to
		// SectorSelection.
		m.totalKills = m.goalKills;
		Engine.RunSeconds(4.5f);
		Assert.Null(GameObject.Find("NextButton"));
		Assert.NotNull(GameObject.Find("ChallengesButton"));
		m.panel.goToChallengeSelection();
		Engine.RunFrames(2);
		Assert.Equal(Scenes.SectorSelection, Application.loadedLevel);

		m = Started();
		m.setFailedLevelByKill();
		Engine.RunSeconds(3.5f);
		// After a failure the next-level button sets the chooser's level name and reloads the game
		// scene; from there the menu button goes to MainMenu.
		GameScenes.Find<NextLevel>().setNextLevel();
		Engine.RunFrames(2);
		Assert.Equal(GameScenes.NextLevelName, GameScenes.Chooser.levelName);
		Assert.NotSame(m, GameScenes.Manager);
		GameScenes.Manager.panel.goToMenuScene();
		Engine.RunFrames(2);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevel);

		EmptyScene(Scenes.CreditsScene);
		GameScenes.ChooseLevel();
		m = GameScenes.Manager;
		// Set on the scene's manager, not the prefab, since the scene is already loaded; a
		// final-level clear turns RetryLevel into loading the credits.
		m.isFinalLevel = true;
		GameScenes.StartLevel();
		m.totalKills = m.goalKills;
		Engine.RunSeconds(2f);
		m.panel.RetryLevel();
		Engine.RunFrames(2);
		Assert.Equal(Scenes.CreditsScene, Application.loadedLevel);
	}

	[Fact]
	public void EscapeOrThePadsMenuPausesAndHidePanelResumes () {
		ChallengeManager m = Started();
		// Escape held for a single frame is enough to pause.
		Engine.SetKey(KeyCode.Escape, true);
		Engine.RunFrames(1);
		Engine.SetKey(KeyCode.Escape, false);
		PausePanel pause = GameScenes.Find<PausePanel>();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(m.isGamePaused && !m.isGamePlaying && Everyplay.IsPaused());
		Assert.Null(GameObject.Find("PauseButton"));
		Assert.Equal("Kill 5 bugs in less than 20 seconds.", pause.transform.Find("BriefText").GetComponent<Text>().text);
		// Remaining time is frozen during one paused second and moves again within two frames
		// after hidePanel.
		float left = m.remainingTime;
		Engine.RunSeconds(1f);
		Assert.Equal(left, m.remainingTime);
		pause.hidePanel();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(m.isGamePlaying && !m.isGamePaused && Everyplay.IsRecording() && !Everyplay.IsPaused());
		Assert.NotNull(GameObject.Find("PauseButton"));
		Engine.RunFrames(2);
		Assert.True(m.remainingTime < left);

		// The pad's Menu button pauses as well.
		var pad = new InControl.InputDevice("Pad");
		InControl.InputManager.AttachDevice(pad);
		pad.Menu.SetPressed(true);
		Engine.RunFrames(1);
		Assert.True(m.isGamePaused);
		Assert.Equal(0f, Time.timeScale);
		// RemoveDeployment takes 10 to 9 at once; after the retry reloads the scene 8 are left,
		// and the time scale is back to 1 before that reload.
		pause.RemoveDeployment();
		Assert.Equal(9, Deployments);
		pause.RetryLevel();
		Assert.Equal(1f, Time.timeScale);
		Engine.RunFrames(2);
		Assert.NotSame(m, GameScenes.Manager);
		Assert.Equal(8, Deployments);
	}

	[Fact]
	public void PauseRetrySpendsADeploymentOnlyWithAdsOutsideEndless () {
		EndlessScene();
		// In endless, RemoveDeployment and the retry leave all 10 deployments.
		ChallengeManager m = Started(d => d.selectedMode = Mode.Endless);
		PausePanel pause = m.pausePanel.GetComponent<PausePanel>();
		pause.showPanel();
		pause.RemoveDeployment();
		pause.RetryLevel();
		Engine.RunFrames(2);
		Assert.Equal(10, Deployments);

		m = Started(d => d.selectedMode = Mode.Survival);
		pause = m.pausePanel.GetComponent<PausePanel>();
		// At zero deployments outside endless the retry is blocked: the support canvas shows and
		// the manager is unchanged.
		DeploymentUtil.instance.removeDeployments(10);
		pause.showPanel();
		pause.RetryLevel();
		Assert.True(GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled);
		Assert.Same(m, GameScenes.Manager);
		// With no_ads, RemoveDeployment and the retry leave the 2 added deployments untouched.
		PlayerPrefs.SetInt("no_ads", 1);
		DeploymentUtil.instance.addDeployments(2);
		pause.RemoveDeployment();
		pause.RetryLevel();
		Engine.RunFrames(2);
		Assert.NotSame(m, GameScenes.Manager);
		Assert.Equal(2, Deployments);
	}

	[Fact]
	public void DeploymentsPersistNeverGoBelowZeroAndTheirTextFollows () {
		Load();
		// Worked numbers: 10 − 3 = 7, + 10 = 17, and − 20 stops at 0 rather than −3; the label
		// follows each change.
		Assert.Equal("10", TextOf("DeploymentsLeftNumber"));
		DeploymentUtil.instance.removeDeployments(3);
		Assert.Equal("7", TextOf("DeploymentsLeftNumber"));
		DeploymentUtil.instance.addDeployments(10);
		Assert.Equal("17", TextOf("DeploymentsLeftNumber"));
		DeploymentUtil.instance.removeDeployments(20);
		Assert.Equal("0", TextOf("DeploymentsLeftNumber"));
		// The 0 survives a restart, and 4 added before loading show on the new scene.
		Restart();
		Assert.Equal(0, Deployments);
		DeploymentUtil.instance.addDeployments(4);
		Load();
		Assert.Equal("4", TextOf("DeploymentsLeftNumber"));
	}

	[Fact]
	public void HudShowsTimeKillsAmmoShieldAndEachModesProgress () {
		ChallengeManager m = Started();
		HUDScript hud = GameScenes.Hud;
		// Default 20 s goal minus the 1 s of Started gives "00:19"; counters use four digits.
		Assert.Equal(new[] { "00:19", "0000", "0060", "100%" }, new[] { hud.timeText.text, hud.killsText.text, hud.ammoText.text, hud.shieldText.text });
		Assert.NotNull(GameObject.Find("ProgressSlider"));
		Assert.Null(GameObject.Find("ScorePanel"));
		m.totalKills = 3;
		// 125.7 s shows as 02:05, the fraction dropped; a negative time shows 00:00.
		m.remainingTime = 125.7f;
		Engine.RunFrames(1);
		Assert.Equal(new[] { "02:05", "0003" }, new[] { hud.timeText.text, hud.killsText.text });
		m.remainingTime = -1f;
		Engine.RunFrames(1);
		Assert.Equal("00:00", hud.timeText.text);

		m = Started(d => { d.selectedMode = Mode.EnemyKills; d.goalKills = 4; });
		// One kill of 4 gives a progress of 0.25; for Survival, 2 s (1 from Started plus 1) of 8
		// is 0.25 too.
		m.totalKills = 1;
		Engine.RunFrames(1);
		Assert.Equal(0.25f, GameScenes.Find<ProgressSlider>().GetComponent<Slider>().value);
		m = Started(d => { d.selectedMode = Mode.Survival; d.goalTime = 8f; });
		Engine.RunSeconds(1f);
		Assert.Equal(0.25f, GameScenes.Find<ProgressSlider>().GetComponent<Slider>().value, 1);

		// Boss life 10 times the multiplier 2 gives a maximum of 20; 5 damage leaves 15.
		AddToGameScene(() => GameScenes.Add<BossLife>(GameScenes.Obj("Boss", null, "Enemy"), b => b.lifePoints = 10f));
		m = Started(d => { d.selectedMode = Mode.BossBattle; d.enemyLifeMultiplier = 2f; });
		GameScenes.Find<BossLife>().takeDamage(5f, 1);
		Engine.RunFrames(1);
		Slider slider = GameScenes.Find<ProgressSlider>().GetComponent<Slider>();
		Assert.Equal(new[] { 20f, 15f }, new[] { slider.maxValue, slider.value });
	}

	[Fact]
	public void EndlessScoreStartsAtTheBestAndCyclesColoursPastIt () {
		EndlessScene();
		ChallengeManager m = Started(d => { d.selectedMode = Mode.Endless; d.displayName = "Jungle Endless"; });
		Text score = GameScenes.Hud.scoreText;
		// With nothing saved in this test's fresh settings, the score already starts at "0020".
		Assert.Equal("0020", score.text);
		Assert.Null(GameObject.Find("ProgressSlider"));
		Color plain = score.color;
		// Passing the best makes the score colour cycle; samples every 0.3 s over 1.2 s must
		// include gold and white.
		m.totalKills = 21;
		Engine.RunFrames(1);
		Assert.Equal("0021", score.text);
		var seen = new HashSet<Color>();
		for (int i = 0; i < 4; i++) {
			Engine.RunSeconds(0.3f);
			seen.Add(score.color);
		}
		Assert.Contains(new Color(1f, 215f / 255f, 0f), seen);
		Assert.Contains(Color.white, seen);
	}

	[Fact]
	public void MessageStaysOnScreenRisesAndReturnsToThePool () {
		Started();
		Camera cam = Camera.main;
		MessageSystem messages = GameScenes.Find<MessageSystem>();
		Vector3 centre = new Vector3(cam.transform.position.x, cam.transform.position.y, 0f);
		// A world point at the camera's centre is placed at its screen position under InGameUI.
		messages.SetNewMessage("Hello", centre, Quaternion.identity);
		Text text = UnityEngine.Object.FindObjectsOfType<Message>().Single(msg => msg.GetComponent<Text>().text == "Hello").GetComponent<Text>();
		Vector3 screen = cam.WorldToScreenPoint(centre);
		Assert.Equal(screen.x, text.transform.position.x, 1);
		Assert.Same(GameObject.Find("InGameUI").transform, text.transform.parent);
		float y = text.transform.position.y;
		// The message rises 20 to 28 pixels in 0.3 s and is inactive again by 0.65 s.
		Engine.RunSeconds(0.3f);
		Assert.InRange(text.transform.position.y - y, 20f, 28f);
		Engine.RunSeconds(0.35f);
		Assert.False(text.gameObject.activeSelf);

		// Placed at screen x 1, the message is pushed right until its centre sits at 1 plus half
		// its width, so it stays on screen.
		float half = text.GetPixelAdjustedRect().xMax / 2;
		Vector3 left = cam.ScreenToWorldPoint(new Vector3(1f, screen.y, 0f));
		messages.SetNewMessage("Edge", new Vector3(left.x, left.y, 0f), Quaternion.identity);
		Text edge = UnityEngine.Object.FindObjectsOfType<Message>().Single(msg => msg.GetComponent<Text>().text == "Edge").GetComponent<Text>();
		Assert.Equal(1f + half, edge.transform.position.x, 1);
	}

	/// <summary>The tutorial's display, instruction panel and on-screen controls, as a tutorial scene holds them.</summary>
	static void TutorialScene () {
		// Builds the instruction display with its Tutorial messages and the four on-screen control
		// images under a VirtualControllerManager.
		AddToGameScene(() => {
			GameObject display = GameScenes.UI("InstructionsDisplay");
			GameObject panel = GameScenes.UI("InstructionsPanel", display);
			GameScenes.Add<Animator>(panel);
			GameScenes.Label("InstructionText", panel);
			GameScenes.Add<Tutorial>(display, t => {
				t.moveMessage = "Tutorial.Move"; t.jumpMessage = "Tutorial.Jump"; t.capsuleMessage = "Tutorial.Capsule";
				t.shootMessage = "Tutorial.Shoot"; t.finishedMessage = "Tutorial.Finished";
			});
			GameObject pad = GameScenes.UI("Controllers");
			foreach (string button in new[] { "Left", "Right", "Jump", "Shoot" })
				GameScenes.Add<Image>(GameScenes.UI(button, pad));
			GameScenes.Add<VirtualControllerManager>(pad);
		});
	}

	/// <summary>
	/// Holds the key for the given time, then releases it and runs a frame so the release is seen.
	/// </summary>
	static void Press (KeyCode key, float seconds = 0.1f) {
		Engine.SetKey(key, true);
		Engine.RunSeconds(seconds);
		Engine.SetKey(key, false);
		Engine.RunFrames(1);
	}

	[Fact]
	public void TutorialUnlocksMovingJumpingAndShootingInOrder () {
		TutorialScene();
		ChallengeManager m = Started(d => d.isTutorial = true);
		Tutorial tutorial = GameScenes.Find<Tutorial>();
		// All three actions start locked in the tutorial.
		Assert.False(m.canMove || m.canJump || m.canShoot);
		Assert.Equal(Lang("Tutorial.Move"), TextOf("InstructionText"));
		// Jump and shoot pressed before the first instruction appears do nothing; by 1.2 s the
		// move instruction has slid in and time is stopped.
		Press(KeyCode.Space);
		Press(KeyCode.X);
		Engine.RunSeconds(1.2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Tutorial.TutorialState.MOVE, tutorial.currentState);
		Assert.Equal("InstructionsSlideIn", GameObject.Find("InstructionsPanel").GetComponent<Animator>().currentState);
		// Input while an instruction is showing does not pass its gate.
		Press(KeyCode.LeftArrow);
		Assert.False(m.canMove);
		// Once the message is dismissed, moving unlocks canMove and brings the jump text, while
		// jump, shoot and ammo stay untouched.
		tutorial.RemoveMessage();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(m.canJump || m.canShoot || m.ammoUsed > 0);
		Press(KeyCode.LeftArrow);
		Assert.True(m.canMove);
		Assert.Equal(Lang("Tutorial.Jump"), TextOf("InstructionText"));
		Engine.RunSeconds(2f);
		Assert.Equal(Tutorial.TutorialState.JUMP, tutorial.currentState);
		tutorial.RemoveMessage();
		Press(KeyCode.Space);
		Assert.True(m.canJump);
		Assert.False(m.canShoot);
		Assert.Equal(Lang("Tutorial.Capsule"), TextOf("InstructionText"));
		// No spawner appears until the player reaches the weapon pickup, which exists 1.5 s after
		// the capsule message; touching it brings the shoot text and the first spawner.
		Engine.RunSeconds(2f);
		tutorial.RemoveMessage();
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<EnemySpawner>());
		Engine.RunSeconds(1.5f);
		WeaponPickup capsule = GameScenes.Find<WeaponPickup>();
		GameScenes.Player.transform.position = capsule.transform.position;
		Engine.RunFrames(2);
		Assert.Equal(Lang("Tutorial.Shoot"), TextOf("InstructionText"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemySpawner>());
		Assert.False(m.canShoot);
		Engine.RunSeconds(2f);
		Assert.Equal(Tutorial.TutorialState.SHOOT, tutorial.currentState);
		tutorial.RemoveMessage();
		Press(KeyCode.X);
		Assert.True(m.canShoot && m.ammoUsed > 0);
	}

	[Fact]
	public void OnScreenControlsAndThePadPassTheTutorialGatesToo () {
		TutorialScene();
		ChallengeManager m = Started(d => d.isTutorial = true);
		Tutorial tutorial = GameScenes.Find<Tutorial>();
		VirtualControllerManager controls = GameScenes.Find<VirtualControllerManager>();
		Image jump = GameObject.Find("Jump").GetComponent<Image>();
		// The locked jump control is drawn at 0.2 alpha.
		Assert.Equal(0.2f, jump.color.a);
		Engine.RunSeconds(1.2f);
		tutorial.RemoveMessage();
		// Jumping before the move gate is passed does nothing.
		controls.SetJump();
		Assert.False(m.canJump);
		// Holding right for two frames passes the move gate and lights the Right image.
		controls.SetMoveRight(true);
		Engine.RunFrames(2);
		controls.SetMoveRight(false);
		Assert.True(m.canMove);
		Assert.Equal(1f, GameObject.Find("Right").GetComponent<Image>().color.a);
		Engine.RunSeconds(2.1f);
		tutorial.RemoveMessage();
		Engine.RunFrames(1);
		// With the jump instruction dismissed, the jump control turns fully opaque.
		Assert.Equal(1f, jump.color.a);
		var pad = new InControl.InputDevice("Pad");
		InControl.InputManager.AttachDevice(pad);
		// The pad's Action1 button passes the jump gate as the jump key does.
		pad.Action1.SetPressed(true);
		Engine.RunFrames(1);
		Assert.True(m.canJump);
		Assert.Equal(Lang("Tutorial.Capsule"), TextOf("InstructionText"));
	}
}
