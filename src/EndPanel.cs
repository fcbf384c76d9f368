/*
 * Runs the results panel shown when a non-endless challenge ends. In Awake it finds the
 * ChallengeManager on the "Map" object and checks the level mode; in Endless mode it destroys
 * itself, so the endless variant is the one that registers. Otherwise it stores itself as the
 * manager's endPanel and panel and hides itself, so the manager can show it later through the
 * showPanel coroutine. Its buttons restore Time.timeScale to 1 before leaving the scene. They then
 * retry the level, return to the menu or to sector selection, and go to credits when the final
 * level was cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SmartLocalization;

public class EndPanel : MonoBehaviour {
	[HideInInspector]public RectTransform trans;
	[HideInInspector]public LevelSelectionScript selection;
	[HideInInspector]public GameObject buttonsPanel;
	[HideInInspector]public Animator anim;
	[HideInInspector]public ChallengeManager manager;
	[HideInInspector]public bool isShowing;

	/// <summary>
	/// Virtual so the endless subclass can invert the mode check while keeping the same
	/// registration steps.
	/// </summary>
	public virtual void Awake(){
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		if(manager.selectedMode == ChallengeManager.LevelMode.Endless){
            Debug.Log("destroying standard panel");
			// DestroyImmediate removes the object during Awake, before it can register with the
			// manager.
			DestroyImmediate(this.gameObject);
		}else{
		    manager.endPanel = this.gameObject;
		    manager.panel = this;

		    // The panel starts hidden. The manager holds the reference needed to show it later.
		    manager.endPanel.SetActive(false);
		    trans = this.GetComponent<RectTransform>();
		    buttonsPanel = this.transform.Find("ButtonsPanel").gameObject;
		    selection = GameObject.FindGameObjectWithTag ("LevelChooser").GetComponent<LevelSelectionScript> ();
		    anim = this.GetComponent<Animator>();
		}
	}

	public void CallEndState(){
		GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>().startFinishedState();
	}

	/// <summary>
	/// A coroutine that waits `delay` seconds before it slides in. With the default 0 it still
	/// yields once to WaitForSeconds.
	/// </summary>
	public virtual IEnumerator showPanel(float delay = 0){
		yield return new WaitForSeconds(delay);
		// The isShowing flag makes sure the animator is enabled only the first time. Later calls
		// just replay the slide-in.
		if(!isShowing){
			isShowing = true;
			anim.enabled = true;
		}		
		anim.Play("EndPanelSlideIn");
		// Darkens the element tagged "FadeElement" to 50% black behind the panel.
		GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0,0,0,.5f);
	}

    /// <summary>
    /// When the "no_ads" pref is 0, a non-endless retry needs at least one deployment left;
    /// otherwise the support canvas is shown with an updated deployment count. With "no_ads" set,
    /// the retry goes ahead directly.
    /// </summary>
    public virtual void RetryLevel() {
        if (PlayerPrefs.GetInt("no_ads") == 0)
        {
            if (manager.selectedMode != ChallengeManager.LevelMode.Endless && DeploymentUtil.instance.getDeploymentsLeft() > 0)
            {
                Everyplay.StopRecording();
                // The time scale is restored before reloading, so the next scene does not start
                // frozen.
                Time.timeScale = 1f;
                // When the final level is cleared, retry goes to the credits scene instead of
                // replaying the level.
                if (manager.isFinalLevel && manager.result == ChallengeManager.ChallengeResult.cleared)
                {
                    Application.LoadLevel(Scenes.CreditsScene);
                }
                else
                {
                    selection.setSameLevel();
                }
            }
            else
            {
                GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled = true;
                GameObject.Find("DeploymentsLeftNumber").GetComponent<SetDeployments>().ChangeDeploymentsText();
            }
        }
        else {
            Everyplay.StopRecording();
            Time.timeScale = 1f;
            if (manager.isFinalLevel && manager.result == ChallengeManager.ChallengeResult.cleared)
            {
                Application.LoadLevel(Scenes.CreditsScene);
            }
            else
            {
                selection.setSameLevel();
            }
        }
	}

	public void goToMenuScene(){
		Time.timeScale = 1f;
		if (manager.isFinalLevel && manager.result == ChallengeManager.ChallengeResult.cleared)
		{
			Application.LoadLevel(Scenes.CreditsScene);
		}
		else
		{
			AsyncOperation handle = Application.LoadLevelAsync(Scenes.MainMenu);
			// The loading screen is given the async handle so it can follow the load progress.
			Object.FindObjectOfType<LoadingScreen>().waitForLevelLoading(handle);
		}
	}

	public void goToChallengeSelection(){
		Everyplay.StopRecording ();
		Time.timeScale = 1f;
		if (manager.isFinalLevel && manager.result == ChallengeManager.ChallengeResult.cleared)
		{
			Application.LoadLevel(Scenes.CreditsScene);
		}
		else
		{
			AsyncOperation handle = Application.LoadLevelAsync(Scenes.SectorSelection);
			// Loads the scene even when no LoadingScreen exists; the handle is passed on only when
			// one is found.
			if(Object.FindObjectOfType<LoadingScreen>()!= null){
				Object.FindObjectOfType<LoadingScreen>().waitForLevelLoading(handle);
			}
		}
	}

	private void activatePanelNavigation() {
		// Selects the first child of ButtonsPanel so keyboard or gamepad navigation has a starting
		// button.
		EventSystem.current.SetSelectedGameObject(buttonsPanel.transform.GetChild(0).gameObject);
		buttonsPanel.SetActive (true);
	}
}
