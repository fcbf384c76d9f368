/*
 * Cycles the game's language through the cultures LanguageManager supports and shows the chosen
 * culture's native name in a UI Text. Start restores the code saved in PlayerPrefs, else the
 * system language, else en-US. NextLanguage then steps currentIndex and applies the code there.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// To apply changes please add SetNewLanguage to your either button's on click event listener
/// </summary>
public class ChangeLanguage : MonoBehaviour
{
	private LanguageManager manager;
	private List<SmartCultureInfo> availableLanguages;
	public Text textReciver;
	private int currentIndex;

	void Start()
	{
		manager = LanguageManager.Instance;
		availableLanguages = manager.GetSupportedLanguages();
		LoadPreviousLanguage();
		DontDestroyOnLoad(LanguageManager.Instance);
	}

	void LoadPreviousLanguage (){
		textReciver.text = manager.CurrentlyLoadedCulture.nativeName;

		if (!PlayerPrefs.HasKey("Language")) {
			if (manager.GetSupportedSystemLanguageCode() != null){
				SetNewLanguage(manager.GetSupportedSystemLanguageCode());
				textReciver.text = manager.GetSupportedSystemLanguage().nativeName;

				// SetNewLanguage has just saved the system code, so this matches it to set
				// currentIndex; if no entry matches, currentIndex stays 0.
				for (int i = 0; i < availableLanguages.Count; i++){
					if (PlayerPrefs.GetString("Language").Equals(availableLanguages[i].languageCode)){
						currentIndex = i;
						break;
					}
				}
			} else {
				// en-US is applied only if it is in the supported list; otherwise nothing is saved
				// and the label keeps the loaded culture's name.
				for (int i = 0; i < availableLanguages.Count; i++){
					if ("en-US".Equals(availableLanguages[i].languageCode)){
						SetNewLanguage(availableLanguages[i].languageCode);
						textReciver.text = availableLanguages[i].nativeName;
						currentIndex = i;
						break;
					}
				}
			}
		} else {
			for (int i = 0; i < availableLanguages.Count; i++){
				if (PlayerPrefs.GetString("Language", "en-US").Equals(availableLanguages[i].languageCode)){
					SetNewLanguage(availableLanguages[i].languageCode);
					textReciver.text = availableLanguages[i].nativeName;
					currentIndex = i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Saves the code to PlayerPrefs at once, so the next Start restores it.
	/// </summary>
	public void SetNewLanguage(string languageName)
	{
		Debug.Log ("language : " + languageName);
		PlayerPrefs.SetString("Language", languageName);
		PlayerPrefs.Save();
		manager.ChangeLanguage(languageName);
		manager.defaultLanguage = languageName;
		LanguageManager.Instance.ChangeLanguage(languageName);
	}

	public void NextLanguage()
	{
		if (availableLanguages == null){
			return;
		}
		currentIndex ++;
		// Wraps after the last entry: with three languages, index 2 steps to 3 and resets to 0.
		if(currentIndex > availableLanguages.Count - 1){
			currentIndex = 0;
		}
		SetNewLanguage(availableLanguages[currentIndex].languageCode);
		textReciver.text = availableLanguages[currentIndex].nativeName;
	}
}
