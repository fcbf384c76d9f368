/*
 * Plays the first level twice through GameScenes. Holding fire for the goal time must clear it,
 * set the next level's PlayerPrefs entry to 1 and show the end panel. Not firing for a second past
 * the goal must end it as played, with no kills and the localized mission-failed text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: start-up, main menu, level choice and a played level, as the example runs them.</summary>
public class StartTests : GameTest {
	[Fact]
	public void HoldingFireClearsTheLevelAndNotFiringFailsIt () {
		GameScenes.StartUp();
		GameScenes.ChooseLevel();
		Assert.Equal(Scenes.GameScene, Application.loadedLevel);
		GameScenes.StartLevel();
		GameScenes.Play(GameScenes.GoalTime);
		// Five more seconds run after play stops, so the level reaches its end.
		Engine.RunSeconds(5f);
		ChallengeManager manager = GameScenes.Manager;
		Assert.True(manager.isGameDone);
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, manager.result);
		Assert.True(manager.totalKills >= GameScenes.GoalKills);
		Assert.Equal(1, PlayerPrefs.GetInt(GameScenes.NextLevelName));
		Assert.True(GameScenes.EndPanel.isShowing);

		Restart();
		GameScenes.StartUp();
		GameScenes.ChooseLevel();
		GameScenes.StartLevel();
		GameScenes.Play(GameScenes.GoalTime + 1f, fire: false);
		Engine.RunSeconds(5f);
		manager = GameScenes.Manager;
		Assert.True(manager.isGameDone);
		Assert.Equal(ChallengeManager.ChallengeResult.played, manager.result);
		Assert.Equal(0, manager.totalKills);
		Assert.Equal(Loc("InGame.MissionFailed"), GameObject.Find("EndText").GetComponent<Text>().text);
	}

	static string Loc (string key) {
		// Reads the value for the loaded language, so the assertion matches whichever language
		// SmartLocalization has set.
		return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
	}
}
