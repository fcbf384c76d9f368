/*
 * Fills the attached Text with the localized description for the chosen level mode. It substitutes
 * the {x} and {y} placeholders from the values list, and refreshes whenever the language changes.
 * Start subscribes to the language event and renders once. OnDestroy unsubscribes only while a
 * manager instance exists. The static helper applies the same substitution to any key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizedMissionBrief : MonoBehaviour 
{
	public ChallengeManager.LevelMode mode;
	// Use this for initialization
	void Start () 
	{
		this.textObject = this.GetComponent<Text>();

		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		OnChangeLanguage(languageManager);
	}

	void OnDestroy()
	{
		if(LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	void OnChangeLanguage(LanguageManager languageManager)
	{
		// The key is built from the enum member's name after the fixed prefix.
		string translatedText = LanguageManager.Instance.GetTextValue("LevelDescription." + mode);
		// values needs at least one entry when the text contains {x}, and two when it contains
		// {y}.
		if (translatedText.Contains("{x}"))
			translatedText = translatedText.Replace("{x}", values[0]);

		if (translatedText.Contains("{y}"))
			translatedText = translatedText.Replace("{y}", values[1]);

		this.textObject.text = translatedText;
	}

	public static string getTranslatedBrief(string key, List<string> values)
	{
		string translatedText = LanguageManager.Instance.GetTextValue (key);
		if (translatedText.Contains ("{x}"))
			translatedText = translatedText.Replace ("{x}", values [0]);
		
		if (translatedText.Contains ("{y}"))
			translatedText = translatedText.Replace ("{y}", values [1]);
		
		return translatedText;
	}

	public List<string> values;

	private Text textObject;
}
