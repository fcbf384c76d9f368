/*
 * Counts calls to increaseCounter, and on every fifth call plays a sound, blinks an image and
 * writes unlock flags to PlayerPrefs. GraceTime gives the feedback, and UnlockAll sets each key to
 * 1 and saves two characters through Settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UnlockEverything : MonoBehaviour {

	int counter;
	public AudioClip clip;
	public Image sprite;

	void Awake(){
		counter = 0;
	}

	public void increaseCounter(){
		counter++;
		Debug.LogWarning("Increasing unlock counter " + counter);
		if(counter >= 5){
			// The coroutine only starts here and then runs over later frames. UnlockAll finishes
			// within this call, and the counter resets so that five more calls are needed.
			StartCoroutine(GraceTime(1f));
			UnlockAll();
			counter =0;
		}
	}

	public void UnlockAll(){
		for (int i = 0; i < 10; i++) {
			// Here i runs from 0 to 9, giving zero-padded keys such as "Mayan/03".
			PlayerPrefs.SetInt ("Mayan/0" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Desert/0" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Skycraper/0" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Space/0" + i.ToString (), 1);
		}
		for(int i = 10;i <15;i++){
			// Keys 10 to 14 need no padding. Mayan stops at 13 and gets "Mayan/Kabuto" below,
			// where the other three get key 15.
			if(i <14)
				PlayerPrefs.SetInt ("Mayan/" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Desert/" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Skycraper/" + i.ToString (), 1);
			PlayerPrefs.SetInt ("Space/" + i.ToString (), 1);
		}

		PlayerPrefs.SetInt ("Mayan/Kabuto", 1);
		PlayerPrefs.SetInt ("Desert/15", 1);
		PlayerPrefs.SetInt ("Skycraper/15", 1);
		PlayerPrefs.SetInt ("Space/15", 1);
		Settings.saveUnlockedCharacter(CharSelectionScript.Robot);
		Settings.saveUnlockedCharacter(CharSelectionScript.Alien);
	}

	public IEnumerator GraceTime(float amount = 1f)
	{
		AudioManager.instance.PlaySound(clip);
		float currentTime = 0;
		while(currentTime < amount)
		{
			// Flips visibility about once per frame for amount seconds, then leaves the image
			// shown.
			sprite.enabled = (sprite.enabled) ? false : true;
			currentTime += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		sprite.enabled = true;
	}
}
