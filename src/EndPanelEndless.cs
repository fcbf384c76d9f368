/*
 * Endless-mode variant of the results panel. It mirrors the base Awake with the mode check
 * inverted, so exactly one of the two panel types survives in a given scene. It also finds the
 * StatsPanel child. When shown, it posts the kill total to the platform leaderboard if the manager
 * reports a beaten highscore, then plays its own slide-in. Retrying an endless run costs no
 * deployment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TheSocialLibs;

public class EndPanelEndless :EndPanel{
	
	private GameObject stats;

	public override void Awake(){
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		// Destroys itself in every mode except Endless, the reverse of the base class.
		if(manager.selectedMode != ChallengeManager.LevelMode.Endless){
			Debug.Log("destroying endless panel");
			DestroyImmediate(this.gameObject);
		}else{
			stats = this.transform.Find("StatsPanel").gameObject;
			manager.endPanel = this.gameObject;
			manager.panel = this;

			manager.endPanel.SetActive(false);
			trans = this.GetComponent<RectTransform>();
			buttonsPanel = this.transform.Find("ButtonsPanel").gameObject;
			selection = GameObject.FindGameObjectWithTag ("LevelChooser").GetComponent<LevelSelectionScript> ();
			anim = this.GetComponent<Animator>();
		}
	}
	
	public override IEnumerator showPanel(float delay = 0){
		yield return new WaitForSeconds(delay);
		if(!isShowing){
			isShowing = true;
			anim.enabled = true;
		}
		// Only Android and iPhone builds post the score; on other platforms a new highscore is not
		// submitted.
		if (manager.highscoreBeated) {
			if (Application.platform == RuntimePlatform.Android) {
				SocialUtils.PostScore (manager.totalKills, manager.AndroidLeaderboardId);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				SocialUtils.PostScore(manager.totalKills, manager.IosLeaderboardId);
			}
		}
		anim.Play("EndlessPanelSlideIn");
		GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0,0,0,.5f);
	}
	
	/// <summary>
	/// In Endless mode retry is free. The non-endless branches deduct one deployment when any are
	/// left, or open the support canvas with the deployment count refreshed.
	/// </summary>
	public override void RetryLevel(){
        if (manager.selectedMode == ChallengeManager.LevelMode.Endless)
        {
            Everyplay.StopRecording();
            Time.timeScale = 1f;
            selection.setSameLevel();
        }else if (manager.selectedMode != ChallengeManager.LevelMode.Endless && DeploymentUtil.instance.getDeploymentsLeft() > 0) {
            DeploymentUtil.instance.removeDeployments(1);
            Everyplay.StopRecording();
            Time.timeScale = 1f;
            selection.setSameLevel();
		}else{
            Debug.Log(manager.selectedMode + " " +DeploymentUtil.instance.getDeploymentsLeft());
			GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled = true;
			GameObject.Find("DeploymentsLeftNumber").GetComponent<SetDeployments>().ChangeDeploymentsText();
		}
	}
}
