/*
 * Tests start-up defaults, settings that persist across Restart, the reset button, language choice
 * and the five-press unlock cheat. The tests read and write PlayerPrefs through Settings getters
 * and setters and the StartUp helper. Where a component is needed, they build a small object with
 * Engine.Build and call its methods directly. Restart splits a test into phases: values written
 * before it are expected to survive it, and values removed by resetAll read back as defaults after
 * it.
 */
using System.Collections.Generic;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

/// <summary>Menus and saved state: start-up, settings, language and the unlock-everything cheat.</summary>
public class MenuTests : GameTest {
	/// <summary>
	/// The six toggle keys that StartUp sets to 1 and resetAll removes.
	/// </summary>
	static readonly string[] Toggles = { Settings.shake, Settings.music, Settings.SFX, Settings.moonwalk, Settings.EP, Settings.SL };

	static string Loc (string key) {
		return LanguageManager.Instance.GetTextValue(key);
	}

	[Fact]
	public void StartUpSetsTheFrameRateWritesDefaultsAndOpensTheMainMenu () {
		StartUp();
		// StartUp caps the frame rate at 30 with vsync off and opens the main menu. Thirty frames
		// per second is the rate behind the frame counts in PlayerTests.
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
		Assert.NotNull(Find<MMPlayButton>());
		foreach (string key in Toggles)
			Assert.Equal(1, PlayerPrefs.GetInt(key));
		Assert.Equal(CharSelectionScript.Lillith, PlayerPrefs.GetString("Character"));
		// Default character status: Lillith and Dude unlocked (1), Robot locked (0).
		Assert.Equal(1, Settings.getCharStatus(CharSelectionScript.Lillith));
		Assert.Equal(1, Settings.getCharStatus(CharSelectionScript.Dude));
		Assert.Equal(0, Settings.getCharStatus(CharSelectionScript.Robot));

		Restart();
		// After Restart, FPSConfig alone applies the same 30 fps and vsync 0.
		Engine.Build(() => Add<FPSConfig>(Obj("FPS")));
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0, QualitySettings.vSyncCount);
	}

	[Fact]
	public void StartUpWritesDefaultsOnlyForMissingKeys () {
		// Values written before StartUp: music 0, scanlines 0, character Robot, Dude 0. StartUp
		// keeps every one and fills only the missing keys: SFX and screenshake 1, Lillith 1.
		Settings.setMusicPref(0);
		Settings.setScanLines(0);
		PlayerPrefs.SetString("Character", CharSelectionScript.Robot);
		PlayerPrefs.SetInt(CharSelectionScript.Dude, 0);
		StartUp();
		Assert.Equal(0, Settings.getMusicPref());
		Assert.Equal(0, Settings.getScanLinesPref());
		Assert.Equal(1, Settings.getSoundFXPref());
		Assert.Equal(1, Settings.getScreenshakePref());
		Assert.Equal(CharSelectionScript.Robot, PlayerPrefs.GetString("Character"));
		Assert.Equal(0, Settings.getCharStatus(CharSelectionScript.Dude));
		Assert.Equal(1, Settings.getCharStatus(CharSelectionScript.Lillith));
	}

	[Fact]
	public void SettingsPersistAcrossARestartAndResetErasesThem () {
		StartUp();
		// Default endless high scores are 20, 30, 40 and 50 for Mayan, Desert, City and Space.
		Assert.Equal(new[] { 20, 30, 40, 50 }, new[] { Settings.getHSMayanEndless(), Settings.getHSDesertEndless(), Settings.getHSCityEndless(), Settings.getHSSpaceEndless() });
		Settings.setScreenshakePref(0);
		Settings.setMusicPref(0);
		Settings.setSoundFXPref(0);
		Settings.setMoonwalkPref(0);
		Settings.setEveryPlayPref(0);
		Settings.setScanLines(0);
		Settings.setHSDesertEndless(77);
		// After Restart the six toggles read 0 and Desert's score 77 survives. Mayan's score,
		// which was never set, reads its default 20.
		Restart();
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { Settings.getScreenshakePref(), Settings.getMusicPref(), Settings.getSoundFXPref(),
			Settings.getMoonwalkPref(), Settings.getEveryPlayPref(), Settings.getScanLinesPref() });
		Assert.Equal(77, Settings.getHSDesertEndless());
		Assert.Equal(20, Settings.getHSMayanEndless());

		Image lines = null;
		Toggle toggle = null;
		Engine.Build(() => {
			// Builds a scanline image, a toggle that starts on and a reset button. The image
			// starts disabled because the scanline setting is 0. SetScanlines follows the toggle.
			// Re-enabling the object applies the setting again, which is 1 by then.
			lines = Add<Image>(UI("Scanlines"));
			Add<ScanlineLoader>(lines.gameObject);
			toggle = Add<Toggle>(UI("ScanLinesToggle"), t => t.isOn = true);
			Add<ResetSettings>(UI("ResetButton"));
		});
		Assert.False(lines.enabled);
		lines.GetComponent<ScanlineLoader>().SetScanlines();
		Assert.True(lines.enabled);
		toggle.isOn = false;
		lines.GetComponent<ScanlineLoader>().SetScanlines();
		Assert.False(lines.enabled);
		Settings.setScanLines(1);
		lines.gameObject.SetActive(false);
		lines.gameObject.SetActive(true);
		Assert.True(lines.enabled);

		// After resetAll and Restart, the toggle keys are gone and Desert's score reads its
		// default 30 rather than 77.
		Find<ResetSettings>().resetAll();
		Restart();
		foreach (string key in Toggles)
			Assert.False(PlayerPrefs.HasKey(key));
		Assert.Equal(30, Settings.getHSDesertEndless());
	}

	[Fact]
	public void LanguageStartsFromTheSystemCyclesAndLocalizedTextsFollow () {
		// A Spanish system with a logo texture registered for each culture path. After
		// IntroLoading and one frame, es-ES is loaded and saved under "Language", and the brief
		// (with {x} and {y} replaced by 5 and 20), the language label and the logo texture all
		// follow it.
		Engine.SetSystemLanguage(SystemLanguage.Spanish);
		Texture2D englishArt = new Texture2D(64, 32), spanishArt = new Texture2D(64, 32);
		Engine.RegisterAsset("Localization/en-US/Textures/Logo", englishArt);
		Engine.RegisterAsset("Localization/es-ES/Textures/Logo", spanishArt);
		Engine.LoadScene(Scenes.IntroLoading);
		Text brief = null;
		Image logo = null;
		Engine.Build(() => {
			brief = Label("Brief", null);
			Add<LocalizedMissionBrief>(brief.gameObject, b => { b.mode = ChallengeManager.LevelMode.TimeLimit; b.values = new List<string> { "5", "20" }; });
			logo = Add<Image>(UI("Logo"), i => i.sprite = Blank(64, 32));
			Add<LocalizedSprite>(logo.gameObject, s => s.localizedKey = "Logo");
		});
		Engine.RunFrames(1);
		ChangeLanguage language = Find<ChangeLanguage>();
		Assert.Equal("es-ES", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Equal("es-ES", PlayerPrefs.GetString("Language"));
		Assert.Equal("Español", language.textReciver.text);
		Assert.Equal(Loc("LevelDescription.TimeLimit").Replace("{x}", "5").Replace("{y}", "20"), brief.text);
		Assert.Same(spanishArt, logo.sprite.texture);

		// NextLanguage steps es-ES to en-US and back to es-ES. Texts, label and logo change at
		// once, with no frames run between.
		language.NextLanguage();
		Assert.Equal("en-US", PlayerPrefs.GetString("Language"));
		Assert.Equal("English", language.textReciver.text);
		Assert.Equal("Kill 5 bugs in less than 20 seconds.", brief.text);
		Assert.Same(englishArt, logo.sprite.texture);
		language.NextLanguage();
		Assert.Equal("es-ES", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Equal("Español", language.textReciver.text);
	}

	[Fact]
	public void LanguagePrefersTheSavedOneThenTheSystemOneThenEnglish () {
		// A French system gives en-US, both saved and loaded.
		Engine.SetSystemLanguage(SystemLanguage.French);
		StartUp();
		Assert.Equal("en-US", PlayerPrefs.GetString("Language"));
		Assert.Equal("en-US", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

		// A saved es-ES wins over an English system language, and the next language after it is
		// en-US.
		PlayerPrefs.SetString("Language", "es-ES");
		Restart();
		Engine.SetSystemLanguage(SystemLanguage.English);
		Engine.LoadScene(Scenes.IntroLoading);
		Engine.RunFrames(1);
		Assert.Equal("es-ES", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Equal("Español", Find<ChangeLanguage>().textReciver.text);
		Find<ChangeLanguage>().NextLanguage();
		Assert.Equal("en-US", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void TheFifthPressUnlocksEverythingAndBlinks () {
		StartUp();
		AudioClip clip = Clip("Unlock");
		Image image = null;
		Engine.Build(() => {
			image = Add<Image>(UI("Logo"));
			Add<UnlockEverything>(image.gameObject, u => { u.sprite = image; u.clip = clip; });
		});
		UnlockEverything cheat = image.GetComponent<UnlockEverything>();
		// Four presses leave everything as it was: no level key is written and the image stays on.
		for (int i = 0; i < 4; i++)
			cheat.increaseCounter();
		Assert.False(PlayerPrefs.HasKey("Mayan/00"));
		Assert.True(image.enabled);
		cheat.increaseCounter();
		// The fifth press writes 1 for levels 00 to 13 of each sector, with "00" padding the index
		// to two digits and "Skycraper" spelled as in the keys, plus the listed keys and the Robot
		// and Alien unlocks.
		foreach (string sector in new[] { "Mayan", "Desert", "Skycraper", "Space" })
			for (int i = 0; i < 14; i++)
				Assert.Equal(1, PlayerPrefs.GetInt(sector + "/" + i.ToString("00")));
		foreach (string key in new[] { "Mayan/Kabuto", "Desert/15", "Skycraper/15", "Space/15", CharSelectionScript.Robot, CharSelectionScript.Alien })
			Assert.Equal(1, PlayerPrefs.GetInt(key));
		Assert.Same(clip, AudioManager.instance._soundSource.lastOneShot);
		// Records the image's enabled state over six frames. Two distinct values mean it blinked,
		// and after 1.5 s more it is left enabled.
		var seen = new HashSet<bool> { image.enabled };
		for (int i = 0; i < 6; i++) {
			Engine.RunFrames(1);
			seen.Add(image.enabled);
		}
		Assert.Equal(2, seen.Count);
		Engine.RunSeconds(1.5f);
		Assert.True(image.enabled);
	}
}
