/*
 * Exposes each scene as an integer equal to its position in the scenes enum, counting from zero,
 * so MainMenu is 1 and EndingScene is 10.
 */
using UnityEngine;

public class Scenes : MonoBehaviour {

	public enum scenes{
    	IntroLoading,
		MainMenu,
		SectorSelection,
		MayanSelection,
		SkycraperSelection,
		DesertSelection,
		SpaceSelection,
		EndlessSectorSelection,
		GameScene,
		CreditsScene,
		EndingScene
	}

    /// <summary>
    /// Never assigned, so it keeps the default zero, which equals scenes.IntroLoading as the first
    /// member.
    /// </summary>
    public static int IntroLoading;

    public static int MainMenu = (int)scenes.MainMenu;

	public static int SectorSelection = (int)scenes.SectorSelection;

	public static int MayanSelection = (int)scenes.MayanSelection;

	public static int SkycraperSelection = (int)scenes.SkycraperSelection;

	public static int DesertSelection = (int)scenes.DesertSelection;

	public static int SpaceSelection = (int)scenes.SpaceSelection;

	public static int EndlessSectorSelection = (int)scenes.EndlessSectorSelection;

	public static int GameScene = (int)scenes.GameScene;

	public static int CreditsScene = (int)scenes.CreditsScene;

	public static int EndingScene = (int) scenes.EndingScene;
}
