using UnityEngine;

/// <summary>
/// Handlers are public so UI buttons can call them.
/// </summary>
public class MMPlayButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	
	public void goToGameScene()
	{
		// Load scene using Unity Fundamental method
		AsyncOperation asyncLoad = Application.LoadLevelAsync(Scenes.SectorSelection);
		
		// Wait the loading of the level
		LoadingScreen ls = FindObjectOfType<LoadingScreen>();
		// The load is started before the lookup, so a missing LoadingScreen only skips the
		// overlay; the scene still loads.
		if( ls != null)
		{
			ls.waitForLevelLoading (asyncLoad);
		}
	}

	public void goToEveryPlay()
	{
		// Show Everyplay interface (record, replay, etc)
		Everyplay.Show();
	}

	public void goToMain()
	{
		// Load scene using Unity Fundamental method
		AsyncOperation asyncLoad = Application.LoadLevelAsync(Scenes.MainMenu);
		
		// Wait the loading of the level
		LoadingScreen ls = FindObjectOfType<LoadingScreen>();
		if( ls != null)
		{
			ls.waitForLevelLoading (asyncLoad);
		}
	}
}
