/*
 * Writes a level's description into the LevelSelectionScript tagged "LevelChooser" and forwards
 * level selection to it.
 */
using UnityEngine;
using SmartLocalization;

public class LevelDescription : MonoBehaviour {

	public bool overrideDescription;
	public string descriptionKey;
	public ChallengeManager.LevelMode mode;
	public System.Collections.Generic.List<string> values;

	private LevelSelectionScript chooser;

	public void Awake()
	{
		chooser = GameObject.FindGameObjectWithTag("LevelChooser").GetComponent<LevelSelectionScript>();
	}

	public void setActiveDescription()
	{
		// Uses a direct localized string for the key when overridden. Otherwise a brief template
		// keyed by the mode is filled with `values`, for example "LevelDescription.EnemyKills".
		if(overrideDescription)
		{
			chooser.activeDescription = LanguageManager.Instance.GetTextValue(descriptionKey);
		}
		else
		{
			string description = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + mode.ToString(), values);
			chooser.activeDescription = description;
		}
	}

	public void setSelectedLevel(string level)
	{
		chooser.setLevel(level);
	}
}
