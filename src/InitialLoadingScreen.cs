/*
 * Loads the main menu scene when InitGame is called.
 */
using UnityEngine;
using SmartLocalization;

public class InitialLoadingScreen : MonoBehaviour {

	public void InitGame()
	{
		Application.LoadLevel (Scenes.MainMenu);
	}
}
