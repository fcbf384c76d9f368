/*
 * Updates the in-game HUD each frame from the ChallengeManager on the "Map" object: kills,
 * remaining time, ammo, shield, and the score in Endless mode. In Endless mode the progress slider
 * is hidden and the score panel shows the starting highscore. Once the kills pass it, the score
 * text tracks the kills and its color changer is turned on. In other modes the score panel is
 * hidden instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDScript : MonoBehaviour {

	private ChallengeManager manager;
	public Text timeText;
	public Text killsText;
	public Text ammoText;
	public Text shieldText;
	public Text scoreText;
	
	private Color color;
	private TextColorChanger colorChanger;

	void Awake(){
		color = shieldText.color;

		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
		// Reads the starting ammo from the player's first child WeaponOptions, but only when the
		// player has a child.
		if(GameObject.FindGameObjectWithTag ("Player").transform.childCount >0){
			setAmmo (GameObject.FindGameObjectWithTag ("Player").transform.GetChild (0).GetComponent<WeaponOptions> ().currentAmmo);
		}

		if(manager.selectedMode == ChallengeManager.LevelMode.Endless){
			this.transform.Find("ProgressSlider").transform.gameObject.SetActive(false);
			// The four-digit padding comes from ToString("D4"), for example 37 becomes "0037". The
			// composite format then inserts that string as it is.
			scoreText.text = string.Format ("{0000:0000}", manager.InitialHighscore.ToString("D4"));
			colorChanger = scoreText.GetComponent<TextColorChanger>();
			colorChanger.enabled = false;
		}else{
			this.transform.Find("ScorePanel").transform.gameObject.SetActive(false);
		}

	}

	void Update () {
		// If no ammo Text was assigned, it is found again under StatsPanel/AmmoCount.
		if (!ammoText) {
			ammoText = this.transform.Find ("StatsPanel").transform.Find ("AmmoCount").GetComponent<Text> ();
		}
		killsText.text= string.Format ("{0000:0000}", manager.totalKills.ToString("D4"));

		timeText.text = convertToTime (manager.remainingTime);

		if(manager.selectedMode == ChallengeManager.LevelMode.Endless){
			if(manager.totalKills > manager.InitialHighscore){
				this.colorChanger.enabled = true;
				scoreText.text = string.Format ("{0000:0000}", manager.totalKills.ToString("D4"));
			}else{
				this.colorChanger.enabled = false;
			}
		}

	}

	/// <summary>
	/// Splits seconds into a mm:ss string. For example, 125.7 gives 2 minutes and floor(5.7) = 5
	/// seconds, so "02:05". Zero or negative time shows "00:00".
	/// </summary>
	private string convertToTime(float timeToConvert){
		
		if (timeToConvert > 0) {
			int minutes = Mathf.FloorToInt(timeToConvert / 60F);
			int seconds = Mathf.FloorToInt(timeToConvert - minutes * 60);
			string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
			return niceTime;
		} else {
			return "00:00";
		}
		
		
	}
	
	public void setAmmo(int ammo){
		if (ammoText != null) {
			ammoText.text = string.Format ("{0000:0000}", ammo.ToString ("D4"));
		}
	}

	public void SetShield(float shield){
		// The "000" format rounds and pads the value to three digits. For example, 45.6 becomes
		// "046%".
		shieldText.text = string.Format ("{000:000}", shield) + "%";
	}
}
