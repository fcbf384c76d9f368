/*
 * At start, passes this component's defeat and victory clips to the ChallengeManager on the object
 * tagged Map.
 */
using UnityEngine;

public class ChallengeMusicLoader : MonoBehaviour {

	private ChallengeManager manager;
	public AudioClip defeat;
	public AudioClip victory;

	// Use this for initialization
	void Start () {
		// Find the challengemanager
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager>();
		manager.defeatMusic = defeat;
		manager.victoryMusic = victory;

	}
}
