/*
 * Erases all PlayerPrefs, returning settings, stats and unlocks to their defaults.
 */
using UnityEngine;

public class ResetSettings : MonoBehaviour
{

	public void resetAll () 
	{
		PlayerPrefs.DeleteAll();
	}

}
