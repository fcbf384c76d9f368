/*
 * Wraps PlayerPrefs in static helpers for options, endless high scores and unlock flags.
 * LoadSettings seeds missing keys, setters write and save at once, and getters read back, so
 * LoadSettings should run before any option getter. Options are stored as ints, with 1 meaning on.
 */
using UnityEngine;

public class Settings {

	/// <summary>
	/// Fallbacks returned by the endless high-score getters while no score is stored for that
	/// sector.
	/// </summary>
	public static int MayanHS = 20;
	public static int DesertHS = 30;
	public static int CityHS = 40;
	public static int SpaceHS = 50;

	/// <summary>
	/// PlayerPrefs key names; renaming one strands values already saved under the old key.
	/// </summary>
	public static string shake = "Screenshake"; 

	public static string music = "Music";

	public static string SFX = "SFX";

	public static string moonwalk = "Moonwalk";

	public static string EP = "EveryPlay";

	public static string SL = "ScanLines";

	public static void LoadSettings()
	{
		// Each option is set to 1 only when its key is absent, so choices the player already saved
		// survive.
		if (!PlayerPrefs.HasKey(shake))
			setScreenshakePref(1);

		if (!PlayerPrefs.HasKey(music))
			setMusicPref(1);

		if (!PlayerPrefs.HasKey(SFX))
			setSoundFXPref(1);

		if (!PlayerPrefs.HasKey(moonwalk))
			setMoonwalkPref(1);

		if (!PlayerPrefs.HasKey(EP))
			setEveryPlayPref (1);
	
		if (!PlayerPrefs.HasKey(SL))
			setScanLines(1);

        // With no saved character, Lillith is selected; she and Dude get unlock flags below.
        if (!PlayerPrefs.HasKey("Character"))
            PlayerPrefs.SetString("Character", CharSelectionScript.Lillith);

		// PersonajesDesbloqueados, Lilliath y el Tio siempre estarán desbloqueados
		if (!PlayerPrefs.HasKey(CharSelectionScript.Lillith))
			saveUnlockedCharacter(CharSelectionScript.Lillith);

		if (!PlayerPrefs.HasKey(CharSelectionScript.Dude))
			saveUnlockedCharacter(CharSelectionScript.Dude);


        PlayerPrefs.Save();


	}

	/// <summary>
	/// Every setter saves right away, so LoadSettings may save several times before its own final
	/// Save.
	/// </summary>
	public static void setScanLines(int value)
	{
		PlayerPrefs.SetInt(SL,value);
		SaveSettings();
	}
	
	public static void setScreenshakePref(int value)
	{
		PlayerPrefs.SetInt(shake,value);
		SaveSettings();
	}

	public static void setMusicPref(int value)
	{
		PlayerPrefs.SetInt(music,value);
		SaveSettings();
	}
	public static void setSoundFXPref(int value)
	{
		PlayerPrefs.SetInt(SFX,value);
		SaveSettings();
	}

	public static void setMoonwalkPref(int value)
	{
		PlayerPrefs.SetInt(moonwalk,value);
		SaveSettings();
	}
	public static void setEveryPlayPref(int value)
	{
		PlayerPrefs.SetInt(EP,value);
		SaveSettings();
	}

	// Endless Highscores 
	public static void setHSMayanEndless(int score)
	{
		// Stores the score as given, with no comparison against the current best.
		PlayerPrefs.SetInt("MayanEndlessHS", score);
		SaveSettings();
	}
	public static void setHSDesertEndless(int score)
	{
		PlayerPrefs.SetInt("DesertEndlessHS", score);
		SaveSettings();
	}
	public static void setHSCityEndless(int score)
	{
		PlayerPrefs.SetInt("CityEndlessHS", score);
		SaveSettings();
	}
	public static void setHSSpaceEndless(int score)
	{
		PlayerPrefs.SetInt("SpaceEndlessHS", score);
		SaveSettings();
	}

	// Se asocia cada nivel máximo de HighScore a un setting
	public static int getHSMayanEndless()
	{		
		// Returns MayanHS, 20, until a score is saved; the other sectors fall back to 30, 40 and
		// 50.
		return PlayerPrefs.GetInt("MayanEndlessHS", MayanHS);
	}
	public static int getHSDesertEndless()
	{
		return PlayerPrefs.GetInt("DesertEndlessHS", DesertHS);
	}
	public static int getHSCityEndless()
	{
		return PlayerPrefs.GetInt("CityEndlessHS", CityHS);
	}
	public static int getHSSpaceEndless()
	{
		return PlayerPrefs.GetInt("SpaceEndlessHS", SpaceHS);
	}

	// Getters settings
	public static int getScanLinesPref()
	{
		// These option getters return 0 for a missing key, which leaves the option off.
		return PlayerPrefs.GetInt(SL);
	}
	
	public static int getScreenshakePref()
	{
		return PlayerPrefs.GetInt(shake);
	}
	
	public static int getMusicPref()
	{
		return PlayerPrefs.GetInt(music);
	}
	public static int getSoundFXPref()
	{
		return PlayerPrefs.GetInt(SFX);
	}

	public static int getMoonwalkPref()
	{
		return PlayerPrefs.GetInt(moonwalk);
	}
	public static int getEveryPlayPref()
	{
		return PlayerPrefs.GetInt(EP);
	}

	public static void saveUnlockedWeapon(string weaponName)
	{
		// Unlock flags use the name itself as key, sharing one key space with every other entry
		// here.
		PlayerPrefs.SetInt(weaponName, 1);
		SaveSettings();
	}

	public static void saveUnlockedCharacter(string charName)
	{
		PlayerPrefs.SetInt(charName, 1);
		SaveSettings();
	}

	public static void saveUnlockedMode(string modeName)
	{
		PlayerPrefs.SetInt(modeName, 1);
		SaveSettings();
	}

	public static int getWeaponStatus(string weaponName)
	{
		// Returns 1 once unlocked and 0 for a name never saved.
		return PlayerPrefs.GetInt(weaponName);
	}

	public static int getCharStatus(string charName)
	{
		return PlayerPrefs.GetInt(charName);
	}

	public static int getModeStatus(string modeName)
	{
		return PlayerPrefs.GetInt(modeName);
	}

	public static void SaveSettings()
	{
		PlayerPrefs.Save();
	} 
}
