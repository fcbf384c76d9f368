/*
 * Controls the "next level" button on the results screen. It goes to the credits after the final
 * level is cleared, otherwise to the first level in the manager's unlock list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour {

	ChallengeManager manager;
	LevelSelectionScript chooser;

	void Awake(){
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		chooser = GameObject.FindGameObjectWithTag("LevelChooser").GetComponent<LevelSelectionScript>();
		
		// With an empty unlock list there is no next level, so the button is hidden from the
		// start.
		if(manager.levelsToUnlock.Count <= 0){
			this.gameObject.SetActive(false);
		}
	}

	void Update(){
		// `&&` binds tighter than `||`. The button is hidden either when a game is done and
		// cleared, or in Endless mode at any time.
		if(manager.isGameDone && manager.result == ChallengeManager.ChallengeResult.cleared || manager.selectedMode == ChallengeManager.LevelMode.Endless){
			HorizontalLayoutGroup group = this.transform.parent.gameObject.GetComponent<HorizontalLayoutGroup>();
			if(group.spacing != 120){
				// With the button gone, the parent layout spacing is set to 120, so the remaining
				// buttons are laid out at that fixed gap.
				group.spacing = 120;
			}
			this.gameObject.SetActive(false);
		}
	}

	public void setNextLevel(){
		if (manager.isFinalLevel
				&& manager.result == ChallengeManager.ChallengeResult.cleared) {
			Application.LoadLevel(Scenes.CreditsScene);
		} else {
			// Only index 0 of levelsToUnlock is used. The description is skipped because the game
			// scene loads straight away.
			chooser.setLevelWithoutDescription(manager.levelsToUnlock[0]);
			Application.LoadLevel(Scenes.GameScene);
		}
	}
}
