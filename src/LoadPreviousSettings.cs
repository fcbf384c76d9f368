/*
 * On Awake, caps the frame rate at 30, turns vSync off and loads the saved settings.
 */
using UnityEngine;

public class LoadPreviousSettings : MonoBehaviour {

	void Awake(){
		Application.targetFrameRate = 30; 
		// Unity ignores targetFrameRate while vSync is on, so vSync is turned off here for the cap
		// to take effect.
		QualitySettings.vSyncCount = 0;

		Settings.LoadSettings();

	}


}
