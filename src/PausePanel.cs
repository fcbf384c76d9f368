/*
 * Controls the in-game pause panel. It works through shared ChallengeManager flags: showPanel
 * pauses only while isGamePlaying is true, and hidePanel resumes only while isGamePaused is true.
 * Each one flips both flags, Time.timeScale, the pause button, button navigation and the Everyplay
 * recording, so they work as a pair. The RetryLevel and RemoveDeployment buttons spend deployments
 * according to the level mode and the "no_ads" pref.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class PausePanel : MonoBehaviour {

	private RectTransform trans;
	private ChallengeManager manager;
	private LevelSelectionScript selection;
	private GameObject buttonsPanel;
	private Animator anim;
	private GameObject pauseButton;
	
	void Awake () {
		trans = this.GetComponent<RectTransform>();
		pauseButton = GameObject.Find("PauseButton");
		buttonsPanel = this.transform.Find("ButtonsPanel").gameObject;
		manager  = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		selection = GameObject.FindGameObjectWithTag ("LevelChooser").GetComponent<LevelSelectionScript> ();
		anim = this.GetComponent<Animator>();
	}

	public void showPanel() {
		// The panel is activated and reset to "PauseDefault" even when the game is not playing. In
		// that case nothing is paused.
		this.gameObject.SetActive (true);
		Debug.Log (manager.isGamePlaying);
		anim.enabled = true;
		anim.Play("PauseDefault");
		if (manager.isGamePlaying) {
			Everyplay.PauseRecording();
			pauseButton.SetActive (false);
			manager.isGamePlaying = false;
			manager.isGamePaused = true;
			// A time scale of 0 stops gameplay that is scaled by time, until hidePanel sets it
			// back to 1.
			Time.timeScale = 0f;
			anim.enabled = true;
			anim.Play("PausePanelSlideIn");
			activatePanelNavigation();
			// A fade of 0.8 alpha, darker than the 0.5 used by the end panels.
			GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0,0,0,.8f);
		} 
	}

    public void RemoveDeployment()
    {
        // Deducts one deployment only for non-endless levels when "no_ads" is 0.
        if (manager.selectedMode != ChallengeManager.LevelMode.Endless && PlayerPrefs.GetInt("no_ads") == 0)
        {
            DeploymentUtil.instance.removeDeployments(1);
        }
    }

	public void hidePanel(){
		if (manager.isGamePaused) {
			pauseButton.SetActive (true);
			manager.isGamePlaying = true;
			manager.isGamePaused = false;
			Time.timeScale = 1f;
			anim.Play("PausePanelSlideOut");
			deactivatePanelNavigation();
			Everyplay.ResumeRecording();
			// Sets the fade element fully transparent, undoing the darkening from showPanel.
			GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0,0,0,0);
		}
	}

	public void DeactivatePanel(){
		this.gameObject.SetActive (false);
	}

	private void activatePanelNavigation() {
		buttonsPanel.SetActive (true);
		// The panel is activated first, so the first child button is active when it is selected
		// for gamepad or keyboard navigation.
		EventSystem.current.SetSelectedGameObject(buttonsPanel.transform.GetChild(0).gameObject);
	}

	private void deactivatePanelNavigation() {
		buttonsPanel.SetActive (false);
	}

	public void RetryLevel(){
        // With "no_ads" set, retry is always free. Otherwise Endless mode is free, other modes
        // spend one deployment, and when none are left the support canvas opens.
        if (PlayerPrefs.GetInt("no_ads") == 0)
        {

            if (manager.selectedMode == ChallengeManager.LevelMode.Endless)
            {
                Everyplay.StopRecording();
                Time.timeScale = 1f;
                selection.setSameLevel();
            }
            else if (manager.selectedMode != ChallengeManager.LevelMode.Endless && DeploymentUtil.instance.getDeploymentsLeft() > 0)
            {
                DeploymentUtil.instance.removeDeployments(1);
                Everyplay.StopRecording();
                Time.timeScale = 1f;
                selection.setSameLevel();
            }
            else
            {
                GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled = true;
                GameObject.Find("DeploymentsLeftNumber").GetComponent<SetDeployments>().ChangeDeploymentsText();
            }
        }
        else
        {
            Everyplay.StopRecording();
            Time.timeScale = 1f;
            selection.setSameLevel();
        }
        
	}

}
