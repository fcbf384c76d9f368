using UnityEngine;

/// <summary>
/// Lives on the object tagged LevelChooser and is kept across scenes, so the game scene's
/// MapLoading can read which level to build.
/// </summary>
public class LevelSelectionScript : MonoBehaviour {

	public string levelName;
	[HideInInspector]
	public string activeDescription;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Stores the level and loads the game scene, showing activeDescription on the loading screen.
	/// </summary>
	public void setLevel (string level) {
		levelName = level;
		loadGameScene(activeDescription);
	}

	public void setLevelWithoutDescription (string level) {
		levelName = level;
	}

	/// <summary>
	/// Loads the game scene again with the stored level.
	/// </summary>
	public void setSameLevel () {
		loadGameScene(string.Empty);
	}

	void loadGameScene (string description) {
		AsyncOperation operation = Application.LoadLevelAsync(Scenes.GameScene);
		LoadingScreen loadingScreen = FindObjectOfType<LoadingScreen>();
		if (loadingScreen != null) {
			if (loadingScreen.description != null)
				loadingScreen.description.text = description ?? string.Empty;
			loadingScreen.waitForLevelLoading(operation);
		}
	}
}
