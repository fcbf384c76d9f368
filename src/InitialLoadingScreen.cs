using UnityEngine;
using TheAmazingBound2.Utility;
using SmartLocalization;

public class InitialLoadingScreen : MonoBehaviour {

	public InitialLoadingScreen()
	{
	}

	/// <summary>
	/// Loads the main menu scene directly.
	/// </summary>
	public void InitGame()
	{
		Application.LoadLevel (Scenes.MainMenu);
	}
}
