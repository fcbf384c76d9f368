/*
 * Opens the platform leaderboard using the ChallengeManager's Android or iOS leaderboard id. On
 * other platforms it does nothing.
 */
using UnityEngine;
using TheSocialLibs;

public class LeaderBoardButton : MonoBehaviour {

	private ChallengeManager manager;

	void Awake(){
		manager  = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
	}

	public void showLeaderboard() {
		if (Application.platform == RuntimePlatform.Android)
			SocialUtils._ShowLeaderBoard (manager.AndroidLeaderboardId);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			SocialUtils._ShowLeaderBoard (manager.IosLeaderboardId);
	}
}
