/*
 * Drives a UI Slider from the ChallengeManager each frame. What it shows depends on the level
 * mode: the boss's life points, kills toward the goal, or time toward the goal time. Modes not
 * named here leave the slider untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressSlider : MonoBehaviour {

	private ChallengeManager manager;
	private Slider slider;
	
	public BossLife boss;
	public float initialLife;
	public float currentLife;

	void Awake(){
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		slider = this.GetComponent<Slider>();
	}

	void Update () {

		if (manager.selectedMode == ChallengeManager.LevelMode.BossBattle) {
			// While a boss is assigned, the slider range is 0 to initialLife and the value follows
			// boss.lifePoints. With no boss, the value is set to initialLife.
			if (boss) {
				slider.minValue=0;
				slider.maxValue=initialLife;
				slider.value = boss.lifePoints;
			} else {
				slider.value = initialLife;
			}
	
		}else if(manager.selectedMode == ChallengeManager.LevelMode.EnemyKills || manager.selectedMode == ChallengeManager.LevelMode.AmmoLimit){
			// Cast to float so the result is not integer division. For example, 15 kills of 60
			// gives 0.25.
			slider.value = (float)manager.totalKills / manager.goalKills;
		} else if(manager.selectedMode == ChallengeManager.LevelMode.Survival || manager.selectedMode == ChallengeManager.LevelMode.PortalTouch || manager.selectedMode == ChallengeManager.LevelMode.BodyGuard){
			// For example, 30 seconds remaining of a 120-second goal gives 0.25.
			slider.value = manager.remainingTime / manager.goalTime;
		}
		
	}

}
