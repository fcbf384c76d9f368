/*
 * On Awake, copies the ChallengeManager's mission brief into this object's Text component once.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MissionBriefPause : MonoBehaviour {
	
	void Awake () {
		Text text = this.GetComponent<Text> ();
		text.text = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>().MissionBrief;
	}
}
