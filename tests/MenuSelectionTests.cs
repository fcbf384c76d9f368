/*
 * Tests for the menu flow: building the character list and saving a pick, stepping through sectors
 * and loading them, opening level buttons from saved keys, and checking the stats a played level
 * writes. CharacterSelection and Sectors build or set up a scene and return the component under
 * test. Each test then calls that component's public methods and steps the engine with RunFrames
 * or RunSeconds before it asserts, because scene loads and sector switches are checked only after
 * frames have run. State passes between steps through PlayerPrefs keys such as "Character",
 * "ScrollPosition" and level keys like "Mayan/13", so the order of writes, StartUp, Restart and
 * scene loads in each test matters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;
using static Scenes;
using Chars = CharSelectionScript;

/// <summary>Menus and saved state: character, sector and level selection, navigation and stats.</summary>
public class MenuSelectionTests : GameTest {
	/// <summary>
	/// Sets the order of the panels in the built list. Without debug, the tests expect Lillith and
	/// Dude shown and Robot and Alien hidden, which matches the defaults StartUp writes.
	/// </summary>
	static readonly string[] Names = { Chars.Lillith, Chars.Dude, Chars.Robot, Chars.Alien };

	/// <summary>The character selection: a scroll list with one toggle per character and a label (CanvasGroup) under it.</summary>
	static CharSelectionScript CharacterSelection (bool all = false) {
		// Assigned inside the Build callback and returned after Build, so the caller gets the
		// component that callback created.
		CharSelectionScript selection = null;
		Engine.Build(() => {
			// Builds the hierarchy CharacterScroll (ScrollRect) > Content > one panel per name.
			// The tests reach the ScrollRect from the selection with GetComponentInParent, so
			// Content must stay a child of the scroll object.
			GameObject scroll = UI("CharacterScroll");
			Add<ScrollRect>(scroll);
			GameObject content = UI("Content", scroll);
			var characters = new List<CharSelectionScript.Character>();
			foreach (string name in Names) {
				GameObject panel = UI(name, content);
				Add<Toggle>(panel);
				// Each panel's label carries the CanvasGroup whose alpha the tests read: 1 for the
				// picked character and 0 for the rest.
				Add<CanvasGroup>(UI("Label", panel));
				characters.Add(new CharSelectionScript.Character { characterName = name, characterPanel = panel });
			}
			// The script is added last, once every panel exists, and its init callback sets
			// characters and debugEmAll. With debugEmAll true, every panel is shown, locked ones
			// included.
			selection = Add<CharSelectionScript>(content, c => { c.characters = characters; c.debugEmAll = all; });
		});
		return selection;
	}

	[Fact]
	public void CharacterSelectionShowsUnlockedOnesAndTheSavedPickSpawns () {
		StartUp();
		// Saved before the list is built, so the selection restores it: the test expects
		// normalizedPosition (0.4, 1), with x taken from the key and y left at 1.
		PlayerPrefs.SetFloat("ScrollPosition", 0.4f);
		CharSelectionScript selection = CharacterSelection();
		GameObject Panel (string name) => selection.characters.Find(c => c.characterName == name).characterPanel;
		Assert.True(Panel(Chars.Lillith).activeSelf);
		Assert.True(Panel(Chars.Dude).activeSelf);
		Assert.False(Panel(Chars.Robot).activeSelf);
		Assert.False(Panel(Chars.Alien).activeSelf);
		// The saved pick is Lillith, the StartUp default. Her toggle is on, her label is shown and
		// Dude's is hidden.
		Assert.True(Panel(Chars.Lillith).GetComponent<Toggle>().isOn);
		Assert.Equal(1f, Panel(Chars.Lillith).GetComponentInChildren<CanvasGroup>().alpha);
		Assert.Equal(0f, Panel(Chars.Dude).GetComponentInChildren<CanvasGroup>().alpha);
		ScrollRect scroll = selection.GetComponentInParent<ScrollRect>();
		Assert.Equal(new Vector2(0.4f, 1f), scroll.normalizedPosition);

		// Picking Dude hides every other label, so Lillith's alpha drops to 0.
		selection.hideNotSelectedLabels(Panel(Chars.Dude));
		Assert.Equal(0f, Panel(Chars.Lillith).GetComponentInChildren<CanvasGroup>().alpha);
		// Toggles the selection's object off and on between two picks. The pick made afterwards is
		// still the one saved to "Character".
		selection.gameObject.SetActive(false);
		selection.gameObject.SetActive(true);
		selection.hideNotSelectedLabels(Panel(Chars.Lillith));
		selection.saveAndReturnToTitleScreen();
		Assert.Equal(Chars.Lillith, PlayerPrefs.GetString("Character"));

		// saveAndReturnToTitleScreen stores the scroll's current x, so the later read gives 0.7
		// rather than the 0.4 the list was built with.
		scroll.normalizedPosition = new Vector2(0.7f, 1f);
		selection.hideNotSelectedLabels(Panel(Chars.Dude));
		selection.saveAndReturnToTitleScreen();
		Assert.Equal(1f, Panel(Chars.Dude).GetComponentInChildren<CanvasGroup>().alpha);
		Assert.Equal(Chars.Dude, PlayerPrefs.GetString("Character"));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("ScrollPosition"));
		// ChooseLevel spawns the player as the saved character, which shows the menu pick reaches
		// the game scene.
		ChooseLevel();
		Assert.Equal(Chars.Dude, Player.CharacterName);
	}

	[Fact]
	public void AllCharactersShowWithDebugAndAnUnknownPickSpawnsLillith () {
		// No StartUp runs here, yet "Character" already reads Lillith once the list is built, and
		// debug shows all four panels, the locked Robot and Alien included.
		CharSelectionScript selection = CharacterSelection(true);
		Assert.Equal(Chars.Lillith, PlayerPrefs.GetString("Character"));
		Assert.All(selection.characters, c => Assert.True(c.characterPanel.activeSelf));

		// StartUp only fills missing keys (see MenuTests), so the unknown name "Nobody" survives
		// it, and the spawned player is still Lillith.
		PlayerPrefs.SetString("Character", "Nobody");
		StartUp();
		ChooseLevel();
		Assert.Equal(Chars.Lillith, Player.CharacterName);
		// The second case: the key is deleted and MainMenu is loaded directly without StartUp. A
		// missing key also spawns Lillith.
		Restart();
		PlayerPrefs.DeleteKey("Character");
		Engine.LoadScene(MainMenu);
		ChooseLevel();
		Assert.Equal(Chars.Lillith, Player.CharacterName);
	}

	/// <summary>The example's sector scene with three sectors: Mayan (open), Desert and Space (unlocked by level keys).</summary>
	static SwitchSectorScript Sectors (string desertKey, string spaceKey) {
		// Reaches the sector scene through the play button and two frames. It registers empty
		// Desert and Space selection scenes so goBackToScene has a scene to load. It then
		// overwrites the script's parallel arrays with three entries each: index 0 is Mayan, 1 is
		// Desert and 2 is Space, and each array's entry i belongs to sector i.
		StartUp();
		Find<MMPlayButton>().goToGameScene();
		Engine.RunFrames(2);
		Engine.RegisterScene(DesertSelection, () => { });
		Engine.RegisterScene(SpaceSelection, () => { });
		SwitchSectorScript sectors = Find<SwitchSectorScript>();
		sectors.targetScenes = new[] { scenes.MayanSelection, scenes.DesertSelection, scenes.SpaceSelection };
		// Keeps the scene's own Mayan sprite and gives Desert and Space blank 64×64 sprites, so a
		// test can tell a sector's own art apart from lockedImage.
		sectors.images = new[] { sectors.images[0], Blank(64, 64), Blank(64, 64) };
		sectors.titles = new[] { "Sector.Mayan.Title", "Sector.Desert.Title", "Sector.Space.Title" };
		sectors.descriptions = new[] { "Sector.Mayan.Description", "Sector.Desert.Description", "Sector.Space.Description" };
		// The unlock key per sector. "none" opens a sector with no saved key; a key opens it only
		// when its value is 1, as ASectorOpensForNoneOrAKeyOfOneOnly checks.
		sectors.levelsToUnlockSectors = new[] { "none", desertKey, spaceKey };
		sectors.endlessLevels = new[] { "MayanEndless", "DesertEndless", "SpaceEndless" };
		return sectors;
	}

	/// <summary>
	/// Resolves through the loaded LanguageManager, so the expected texts follow whatever culture
	/// is loaded instead of fixed strings.
	/// </summary>
	static string Loc (string key) {
		return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
	}

	[Fact]
	public void SectorsStepWrapShowLockedArtAndLoadOnlyWhenUnlocked () {
		// With Mayan/13 at 1 Desert is open; Space's key Desert/15 is never written, so Space
		// stays locked.
		PlayerPrefs.SetInt("Mayan/13", 1);
		SwitchSectorScript sectors = Sectors("Mayan/13", "Desert/15");
		// Stepping back from index 0 wraps to the last sector, Space (index 2).
		sectors.MoveIndex(-1);
		Assert.Equal(scenes.SpaceSelection, sectors.targetScene);
		// Two seconds let the switch finish. A locked sector shows lockedImage and the locked
		// title and description instead of its own.
		Engine.RunSeconds(2f);
		Assert.Same(sectors.lockedImage, sectors.image.sprite);
		Assert.Equal(Loc("Sector.Locked.Title"), sectors.TitleArea.text);
		Assert.Equal(Loc("Sector.Locked.Description"), sectors.SectorDescription.GetComponent<Text>().text);
		// Confirming a locked sector loads nothing, so the sector scene stays loaded.
		sectors.goBackToScene();
		Engine.RunFrames(2);
		Assert.Equal(SectorSelection, Application.loadedLevel);

		// Stepping forward from Space (2) wraps to Mayan (0); one more step reaches Desert, which
		// is open and shows its own sprite and title.
		sectors.MoveIndex(1);
		Assert.Equal(scenes.MayanSelection, sectors.targetScene);
		sectors.MoveIndex(1);
		Engine.RunSeconds(2f);
		Assert.Same(sectors.images[1], sectors.image.sprite);
		Assert.Equal(Loc("Sector.Desert.Title"), sectors.TitleArea.text);
		// With isEndlessSelection set and an object tagged LevelChooser present, loading Desert
		// writes endlessLevels[1], "DesertEndless", into that chooser's levelName.
		sectors.isEndlessSelection = true;
		LevelSelectionScript chooser = null;
		Engine.Build(() => chooser = Add<LevelSelectionScript>(Obj("LevelChooser", null, "LevelChooser")));
		sectors.goBackToScene();
		Engine.RunFrames(2);
		Assert.Equal(DesertSelection, Application.loadedLevel);
		Assert.Equal("DesertEndless", chooser.levelName);
	}

	[Fact]
	public void ASectorOpensForNoneOrAKeyOfOneOnly () {
		// Each pair is (stored value, expected open), and -1 means the key is never written. Only
		// 1 opens Space; 0, 2 and a missing key keep it locked. Each round begins with Restart.
		foreach ((int value, bool open) in new[] { (-1, false), (0, false), (2, false), (1, true) }) {
			Restart();
			if (value >= 0)
				PlayerPrefs.SetInt("Space/15", value);
			SwitchSectorScript sectors = Sectors("none", "Space/15");
			sectors.MoveIndex(-1);
			Engine.RunSeconds(1f);
			// Open means the sector shows something other than lockedImage. Locked means
			// confirming keeps SectorSelection loaded.
			Assert.Equal(open, sectors.image.sprite != sectors.lockedImage);
			sectors.goBackToScene();
			Engine.RunFrames(2);
			Assert.Equal(open ? SpaceSelection : SectorSelection, Application.loadedLevel);
		}
		// Space's key is "none" here, so Space loads without any saved key, and without waiting
		// for the switch before goBackToScene.
		SwitchSectorScript none = Sectors("Mayan/13", "none");
		none.MoveIndex(-1);
		none.goBackToScene();
		Engine.RunFrames(2);
		Assert.Equal(SpaceSelection, Application.loadedLevel);
	}

	[Fact]
	public void LevelButtonsDescriptionsAndTheChoiceLoadTheLevelPrefab () {
		// Reaches MayanSelection through the real chain: play, sector scene, confirm sector 0,
		// which is open with the key "none".
		StartUp();
		Find<MMPlayButton>().goToGameScene();
		Engine.RunFrames(2);
		Find<SwitchSectorScript>().goBackToScene();
		Engine.RunFrames(2);
		Assert.Equal(MayanSelection, Application.loadedLevel);
		// On fresh prefs the first level's button is interactable and the next level's is not.
		Button first = GameObject.Find(LevelName + "Button").GetComponent<Button>();
		Assert.True(first.interactable);
		Assert.False(GameObject.Find(NextLevelName + "Button").GetComponent<Button>().interactable);
		LevelDescription description = first.GetComponent<LevelDescription>();
		// The default description is the time-limit brief filled with 5 and 20. Setting
		// overrideDescription with descriptionKey replaces it with the keyed text.
		description.setActiveDescription();
		Assert.Equal("Kill 5 bugs in less than 20 seconds.", Chooser.activeDescription);
		description.overrideDescription = true;
		description.descriptionKey = "LevelDescription.BossBattle";
		description.setActiveDescription();
		Assert.Equal("Defeat the boss.", Chooser.activeDescription);

		// Picking the level shows the loading screen's description with the active description.
		// One frame later GameScene is loaded, the description is hidden, the chooser keeps the
		// level name and the level's manager object carries that name.
		description.setSelectedLevel(LevelName);
		Text shown = Find<LoadingScreen>().description;
		Assert.True(shown.gameObject.activeInHierarchy);
		Assert.Equal("Defeat the boss.", shown.text);
		Engine.RunFrames(1);
		Assert.Equal(GameScene, Application.loadedLevel);
		Assert.False(shown.gameObject.activeInHierarchy);
		Assert.Equal(LevelName, Chooser.levelName);
		Assert.Equal(LevelName, Manager.gameObject.name);
	}

	[Fact]
	public void LevelButtonsOpenOnlyForAKeyOfOne () {
		// Mayan/01 is 1 (open), Mayan/02 is 0 (locked) and Mayan/03 is never written (locked).
		// NextLevelName set to 1 opens the scene's own second button.
		PlayerPrefs.SetInt(NextLevelName, 1);
		PlayerPrefs.SetInt("Mayan/01", 1);
		PlayerPrefs.SetInt("Mayan/02", 0);
		Engine.LoadScene(MayanSelection);
		var level = new Dictionary<string, Button>();
		var area = new Dictionary<string, Button>();
		Engine.Build(() => {
			foreach (string key in new[] { "Mayan/01", "Mayan/02", "Mayan/03" }) {
				// Each key gets a level button (CheckLevelUnlock) and an area button (UnlockArea).
				// The asserts expect both of a pair to agree.
				level[key] = Add<Button>(UI(key));
				Add<CheckLevelUnlock>(level[key].gameObject, c => c.levelName = key);
				area[key] = Add<Button>(UI("Area " + key));
				Add<UnlockArea>(area[key].gameObject, u => u.levelNeededToUnlock = key);
			}
		});
		Assert.True(GameObject.Find(NextLevelName + "Button").GetComponent<Button>().interactable);
		Assert.True(level["Mayan/01"].interactable && area["Mayan/01"].interactable);
		Assert.False(level["Mayan/02"].interactable || area["Mayan/02"].interactable);
		Assert.False(level["Mayan/03"].interactable || area["Mayan/03"].interactable);
		// The test never wrote Mayan/03, yet the key exists once the checkers have been built.
		Assert.True(PlayerPrefs.HasKey("Mayan/03"));
	}

	[Fact]
	public void MenuButtonsLoadBehindTheLoadingScreenAndStaleChoosersGo () {
		StartUp();
		LoadingScreen loading = Find<LoadingScreen>();
		// The loading screen's first child is its panel: hidden at rest and shown at once by a
		// menu button.
		GameObject panel = loading.transform.GetChild(0).gameObject;
		Assert.False(panel.activeSelf);
		Find<MMPlayButton>().goToGameScene();
		Assert.True(panel.activeSelf);
		// The panel is hidden again within the frame that loads SectorSelection.
		Engine.RunFrames(1);
		Assert.Equal(SectorSelection, Application.loadedLevel);
		Assert.False(panel.activeSelf);
		Find<SwitchSectorScript>().goBackToScene();
		Engine.RunFrames(2);
		Assert.NotNull(Chooser);

		MMPlayButton back = null;
		// A second MMPlayButton built on the fly serves as the back button. goToMain shows the
		// panel at once, and two frames later the main menu is loaded.
		Engine.Build(() => back = Add<MMPlayButton>(UI("BackButton")));
		back.goToMain();
		Assert.True(panel.activeSelf);
		Engine.RunFrames(2);
		Assert.Equal(MainMenu, Application.loadedLevel);
		Assert.False(panel.activeSelf);
		// Back in the main menu, no object tagged LevelChooser is left and exactly one
		// LoadingScreen exists.
		Assert.Null(GameObject.FindGameObjectWithTag("LevelChooser"));
		Assert.Single(Object.FindObjectsOfType<LoadingScreen>());
		Find<MMPlayButton>().goToEveryPlay();
		// ShowCount counts goToEveryPlay calls, and one press gives 1.
		Assert.Equal(1, Everyplay.ShowCount);
	}

	/// <summary>
	/// A full run: start-up, level choice, playing one second past GoalTime, then five seconds for
	/// the result and stats to be written. fire chooses whether Play shoots.
	/// </summary>
	static void PlayLevel (bool fire) {
		StartUp();
		ChooseLevel();
		StartLevel();
		Play(GoalTime + 1f, fire);
		Engine.RunSeconds(5f);
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so stats never written read as 0.
	/// </summary>
	static int Stat (string key) {
		return PlayerPrefs.GetInt(key);
	}

	[Fact]
	public void AClearedLevelAddsItsStatsAndTheStatsPanelShowsAndSendsThem () {
		// Stats written before playing. A cleared level adds its kills to the 100 and its ammoUsed
		// to shotsFired, which starts at 0, and leaves deaths at 2 and deployments at 3.
		PlayerPrefs.SetInt(StatsUtil.deaths, 2);
		PlayerPrefs.SetInt(StatsUtil.usedDeployments, 3);
		PlayerPrefs.SetInt(StatsUtil.enemyKills, 100);
		PlayLevel(true);
		ChallengeManager manager = Manager;
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, manager.result);
		Assert.Equal(100 + manager.totalKills, Stat(StatsUtil.enemyKills));
		Assert.Equal(manager.ammoUsed, Stat(StatsUtil.shotsFired));
		Assert.Equal(2, Stat(StatsUtil.deaths));
		Assert.Equal(3, Stat(StatsUtil.usedDeployments));

		var shown = new Dictionary<ShowStat.Statistic, Text>();
		Engine.LoadScene(MainMenu);
		// Builds a stats panel with StatsAnalytics and one ShowStat label for each of four
		// statistics. After one frame each label shows its PlayerPrefs value, and a "UserStats"
		// analytics event carries the same four numbers.
		Engine.Build(() => {
			GameObject stats = UI("StatsPanel");
			Add<StatsAnalytics>(stats);
			foreach (ShowStat.Statistic stat in new[] { ShowStat.Statistic.KILLS, ShowStat.Statistic.DEATHS, ShowStat.Statistic.DEPLOYMENTS, ShowStat.Statistic.AMMO }) {
				shown[stat] = Label(stat.ToString(), stats);
				Add<ShowStat>(shown[stat].gameObject, s => s.statToShow = stat);
			}
		});
		Engine.RunFrames(1);
		Assert.Equal((100 + manager.totalKills).ToString(), shown[ShowStat.Statistic.KILLS].text);
		Assert.Equal("2", shown[ShowStat.Statistic.DEATHS].text);
		Assert.Equal("3", shown[ShowStat.Statistic.DEPLOYMENTS].text);
		Assert.Equal(manager.ammoUsed.ToString(), shown[ShowStat.Statistic.AMMO].text);
		var sent = UnityEngine.Analytics.Analytics.SentEvents.FindLast(e => e.name == "UserStats").data;
		// Compared in the order deployments, deaths, ammo, kills. Assert.Equal compares the two
		// object arrays element by element.
		Assert.Equal(new object[] { 3, 2, manager.ammoUsed, 100 + manager.totalKills }, new[] { sent["deployments"], sent["deaths"], sent["ammo"], sent["kills"] });
	}

	[Fact]
	public void ALevelLostOnTimeCountsOneDeathAndDeploymentOnce () {
		// maximumEnemies is set to 0 on the level before PlayLevel, so no enemy spawns. Without
		// firing, the time runs out: the result is played, the level is not failed, one death and
		// one deployment are counted, no kills or shots, and 9 deployments are left.
		Level.GetComponent<ChallengeManager>().maximumEnemies = 0;
		PlayLevel(false);
		Assert.Equal(ChallengeManager.ChallengeResult.played, Manager.result);
		Assert.False(Manager.isGameFailed);
		Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { Stat(StatsUtil.deaths), Stat(StatsUtil.usedDeployments), Stat(StatsUtil.enemyKills), Stat(StatsUtil.shotsFired) });
		Assert.Equal(9, DeploymentUtil.instance.getDeploymentsLeft());
	}
}
