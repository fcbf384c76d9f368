/*
 * Runs one challenge level in a Unity scene. Awake sets the counters for the selected mode and
 * looks up scene panels, OnEnable writes the localized mission brief, and Update advances the
 * timer each frame and checks the mode's win or lose rule while isGamePlaying is true. Enemy
 * portals spawn from the tilemap's portal points until activeEnemies reaches maximumEnemies, and
 * spawning resumes from Update once the count drops. A finish goes through setFinishedState, which
 * records Everyplay metadata and unlocks rewards on a clear, then either shows the unlock panel or
 * schedules startFinishedState one second later. totalKills, activeEnemies and ammoUsed are public
 * and are not incremented in this class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Game.TileMapping.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine.Analytics;

public class ChallengeManager : MonoBehaviour {

	public GameObject weaponSpawner;
	/// <summary>
	/// Found in Awake as the child named "Tilemap". Its portalPoints are tile coordinates that
	/// activatePortal scales by TileWidth and TileHeight, and portalToSpawn is the pooled portal
	/// prefab.
	/// </summary>
	private TileMap map;


	public string displayName;
	/// <summary>
	/// When true, MissionBrief is treated as a localization key and replaced by its translated
	/// text. When false, the brief is built from the mode's goal values.
	/// </summary>
	public bool overrideMissionBrief;
	[Multiline]
	public string MissionBrief;

	/// <summary>
	/// Tutorial levels start with canMove, canJump and canShoot false. They never open portals,
	/// either from EnableEnemyPortals or from the refill in Update.
	/// </summary>
	public bool isTutorial;
	[HideInInspector]
	public bool canMove;
	[HideInInspector]
	public bool canJump;
	[HideInInspector]
	public bool canShoot;

	/// <summary>
	/// On a clear, each non-null, non-empty entry is written as a PlayerPrefs key with value 1.
	/// </summary>
	public List<string> levelsToUnlock;

	public bool unlockAchievement;
	[Multiline]
	public string unlockText;
	public Sprite unlockImage;
	/// <summary>
	/// Selects which Settings store achievementID is checked and saved in: weapon, character or
	/// mode. It is only used when unlockAchievement is true.
	/// </summary>
	public Achievements.Type achievementType;
	public Achievements.ID achievementID;

	/// <summary>
	/// An empty id skips the platform achievement unlock in unlockNextLevel.
	/// </summary>
	public string AndroidAchievement;
	public string IOSAchievement;

	public bool isUnlockingItem;
	public Unlocked unlockedItem;


	[Serializable]
	public class Unlocked {
		public Sprite image;
		public string name;

	}
	


	public enum LevelMode {
		TimeLimit,Survival,EnemyKills,AmmoLimit,PortalTouch,BodyGuard,Endless,BossBattle
	}
	/// <summary>
	/// Picks the starting counters in Awake and the win rule in Update. Update never ends an
	/// Endless run; that happens only through setFailedLevelByKill.
	/// </summary>
	public LevelMode selectedMode;

	public bool isFinalLevel;
	public string AndroidLeaderboardId;
	public string IosLeaderboardId;

	public EnemyList MayanEnemyList;
	public EnemyList DesertEnemyList;
	public EnemyList SkycraperEnemyList;
	public EnemyList SpaceEnemyList;
	/// <summary>
	/// Copied to the prefab's EnemySpawner.spawnRate before each spawn, but only when the portal
	/// prefab's name contains "EnemySpawner".
	/// </summary>
	public float enemySpawningRate = 0.5f;


	public enum EnemyType {
		Flea, Worm, Spider, BigBug, SporeLauncher, Flying, Scorpion, Onis, Mantis, SporeBug, RedWorm, QueenBee, DimensionalWorm,
		LittleSporeBug, FlyingFollows, Kabuto
	}
	public List<EnemyType> selectedEnemies;
	public bool useDifficultyEnemyList;
	
	[Serializable]
	public struct EnemyWave {
		[Tooltip("This has to be a bigger number than last wave.")]
		public int nextWave;
		public List<GameObject> enemies;
		public float timeToSpawn;
		public int maxEnemies;
	}
	public List<EnemyWave> enemyList;

	public GameObject starterWeapon;
	public int starterAmmo;


	public enum WeaponType {
		Handgun, Machinegun, Flamethrower, GrenadeLauncher, Lasergun, Magnum, Minigun, RocketLauncher, Shotgun
	}
	public List<WeaponType> selectedWeapons;
	//Time limit = how much time do you have to kill the given amount of enemies
	public float goalTime;
	/// <summary>
	/// In the TimeLimit, EnemyKills, AmmoLimit and BossBattle modes, the level clears once
	/// totalKills reaches this value.
	/// </summary>
	public int goalKills;
	[HideInInspector]
	public float remainingTime;
	[HideInInspector]
	public int totalKills;
	[HideInInspector]
	public int totalWaveKills;
	[HideInInspector]
	public int currentWave;
	[HideInInspector]
	public bool isWeaponWaitingPickup;
	[HideInInspector]
	public GameObject lastSpawnedWeapon;
	public int portalTouches;
	[HideInInspector]
	public int currentPortalTouches;
	[HideInInspector]
	public bool isGamePlaying;
	[HideInInspector]
	public bool isGameDone;
	[HideInInspector]
	public bool isGamePaused;
	[HideInInspector]
	public bool isGameFailed;
	[HideInInspector]
	public int activeEnemies;

	[HideInInspector]
	public bool highscoreBeated;

	/// <summary>
	/// Cap on activeEnemies. At or above it, activatePortal sets areEnemiesMaxedOut instead of
	/// spawning.
	/// </summary>
	public int maximumEnemies;
	public float enemyLifeMultiplier;

	[HideInInspector]
	public bool areEnemiesMaxedOut;

	[HideInInspector]
	public ChallengeResult result;
	public enum ChallengeResult {
		played,
		cleared
	}
	[HideInInspector]
	public int ammoUsed;


	Text finishText;
	public EndPanel panel;
	public GameObject unlockPanel;
	public GameObject endPanel;
	public GameObject pausePanel;
	/// <summary>
	/// Set by unlockNextLevel only when a new item was saved. It makes setFinishedState show the
	/// unlock panel instead of scheduling startFinishedState.
	/// </summary>
	bool shouldLoadUnlockPanel;

	public AudioClip defeatMusic;
	public AudioClip victoryMusic;

	/// <summary>
	/// In Endless mode, Awake loads the saved best kill count by matching displayName against four
	/// fixed names. Any other name keeps the Inspector value.
	/// </summary>
	public int InitialHighscore;

	private static Dictionary<string,int> lt;
		
	
	[HideInInspector]
	public bool recordingStarted;
	[HideInInspector]
	public bool recordingStopped;
	MessageSystem msgSystem;

	void OnEnable(){
		// Recording setup and callbacks only happen when this preference is 1, and stopRecording
		// checks the same preference.
		if(Settings.getEveryPlayPref() == 1){
			Everyplay.SetLowMemoryDevice(true);
			Everyplay.SetTargetFPS(25);
			Everyplay.RecordingStarted += RecordingStartedDelegate;
			Everyplay.RecordingStopped += RecordingStoppedDelegate;
		}
		// Used by Update for the one-time new-highscore popup.
		msgSystem = GameObject.Find("InGameUI").GetComponent<MessageSystem>();
		setMissionBrief();
	}
	public void RecordingStartedDelegate(){
		Debug.Log("Recording started");
		recordingStarted = true;
	}
	/// <summary>
	/// The localization key is "LevelDescription." plus the mode name, with up to two fill-in
	/// values. For example, TimeLimit with goalKills 20 and goalTime 60 passes ["20","60"].
	/// Endless, BodyGuard and BossBattle have no case, so in those modes the brief text and
	/// MissionBrief are left unchanged.
	/// </summary>
	private void setMissionBrief(){
		var challengeText = GameObject.Find("BriefPanel").GetComponentInChildren<Text>();
		if(overrideMissionBrief){
			challengeText.text = LanguageManager.Instance.GetTextValue(MissionBrief);
			MissionBrief = challengeText.text;
		}else{
			List<string> textValues = new List<string>();
			// Both slots always exist, so modes that fill only one slot pass an empty second
			// value.
			textValues.Add(string.Empty);
			textValues.Add(string.Empty);
			switch(selectedMode){
			case LevelMode.AmmoLimit:
				textValues[0] = goalKills.ToString();
				challengeText.text = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + selectedMode.ToString(), textValues);
				MissionBrief = challengeText.text;
				break;
			case LevelMode.EnemyKills:
				textValues[0] = goalKills.ToString();
				challengeText.text = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + selectedMode.ToString(), textValues);
				MissionBrief = challengeText.text;
				break;
			case LevelMode.Survival:
				textValues[0] = goalTime.ToString();
				challengeText.text = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + selectedMode.ToString(), textValues);
				MissionBrief = challengeText.text;
				break;
			case LevelMode.PortalTouch:
				textValues[0] = portalTouches.ToString();
				textValues[1] = goalTime.ToString();
				challengeText.text = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + selectedMode.ToString(), textValues);
				MissionBrief = challengeText.text;
				break;
			case LevelMode.TimeLimit:
				textValues[0] = goalKills.ToString();
				textValues[1] = goalTime.ToString();
				challengeText.text = LocalizedMissionBrief.getTranslatedBrief("LevelDescription." + selectedMode.ToString(), textValues);
				MissionBrief = challengeText.text;
				break;
			}
		}
	}
	void OnDisable() {
	}
	private void Awake(){
		// The panels are found by name while still active and only then hidden. GameObject.Find
		// does not return inactive objects, so reversing the order would leave the fields null.
		map = transform.FindChild("Tilemap").GetComponent<TileMap>();

		isWeaponWaitingPickup = false;
		finishText = GameObject.Find("EndText").GetComponent<Text>();
		unlockPanel = GameObject.Find("UnlockPanel");
		pausePanel = GameObject.Find("PausePanel");

		unlockPanel.SetActive(false);
		pausePanel.SetActive(false);
		
		isGameDone = false;
		isGamePaused = false;
		isGamePlaying = false;
		areEnemiesMaxedOut = false;
		isGameFailed = false;
		canMove = isTutorial ? false:true;
		canJump = isTutorial? false:true;
		canShoot = isTutorial? false:true;

		// Each mode resets only the counters its win rule reads.
		if(selectedMode == LevelMode.Endless){
			remainingTime = 0f;
			totalKills = 0;
			switch(displayName){
			case "Jungle Endless":
				InitialHighscore = Settings.getHSMayanEndless();
				break;
			case "Desert Endless":
				InitialHighscore = Settings.getHSDesertEndless();
				break;
			case "City Endless":
				InitialHighscore = Settings.getHSCityEndless();
				break;
			case "Space Endless":
				InitialHighscore = Settings.getHSSpaceEndless();
				break;
				
			}
		}

		if(selectedMode == LevelMode.TimeLimit){
			remainingTime = goalTime;
			totalKills = 0;
		}
		if(selectedMode == LevelMode.Survival){
			remainingTime = 0f;
			totalKills = 0;
		}
		if(selectedMode == LevelMode.EnemyKills){
			totalKills = 0;
		}
		if(selectedMode == LevelMode.AmmoLimit){
			totalKills = 0;
			remainingTime = 0f;
		}
		if(selectedMode == LevelMode.PortalTouch){
			currentPortalTouches = 0;
			remainingTime = 0f;
		}
		if(selectedMode == LevelMode.BodyGuard){
			remainingTime = 0f;
			totalKills = 0;
		}

		// The pool of 3 portals is only created when the map has portal points to spawn at.
		if(map.portalPoints.Count > 0){
			map.portalToSpawn.CreatePool(3);
		}

		Instantiate(weaponSpawner);
	}

	/// <summary>
	/// Spawns one portal per call at a random portal point. Integer Random.Range excludes its upper
	/// bound, so with 4 points it picks an index from 0 to 3. For example, point (3,5) with 16-unit
	/// tiles becomes world position (48,80,0).
	/// </summary>
	public void activatePortal() {
		if(activeEnemies < maximumEnemies){
			Vector2 spawnPoint = map.portalPoints[UnityEngine.Random.Range(0,map.portalPoints.Count)];
			Vector3 spawnPosition = new Vector3(spawnPoint.x * map.TileWidth, spawnPoint.y * map.TileHeight, 0);
			if(map.portalToSpawn.name.Contains("EnemySpawner")){
				map.portalToSpawn.GetComponent<EnemySpawner>().spawnRate = enemySpawningRate;
			}
			map.portalToSpawn.Spawn(spawnPosition);
		}else{
			areEnemiesMaxedOut = true;
		}
	}


	void Update(){
		if(isGamePlaying){
			if(areEnemiesMaxedOut){
				// Spawning is retried here only after a refused spawn, once the enemy count falls
				// back under the cap.
				if(activeEnemies < maximumEnemies){
					areEnemiesMaxedOut = false;
				if(!isTutorial)
					activatePortal();
				}
			}
			//Verify win/lose conditions
			if(selectedMode == LevelMode.Endless){
				remainingTime += Time.deltaTime;
				// highscoreBeated limits the popup to once per run.
				if(totalKills > InitialHighscore && !highscoreBeated){
					msgSystem.SetNewMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.NewHighscore"), GameObject.FindGameObjectWithTag("Player").transform.position, transform.rotation, 1f);
					highscoreBeated = true;
				}
			}
			if(selectedMode == LevelMode.TimeLimit){
				remainingTime -= Time.deltaTime;
				//We reached the goal...
				if(totalKills >= goalKills && remainingTime > 0f && !IsInvoking("startFinishedState")){
					Debug.Log("Level completed!");
					setFinishedState(ChallengeResult.cleared);
					finishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.MissionCompleted");
					AudioManager.instance.PlayMusic(victoryMusic);
				}else if(remainingTime <= 0f && totalKills < goalKills && !IsInvoking("startFinishedState")){
					Debug.Log("Level Failed :(");
					setFinishedState(ChallengeResult.played);
					finishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.MissionFailed");
					AudioManager.instance.PlayMusic(defeatMusic);
				}
			}
			// These three modes clear by surviving until the elapsed time reaches goalTime.
			if(selectedMode == LevelMode.Survival || selectedMode == LevelMode.PortalTouch || selectedMode == LevelMode.BodyGuard){
				remainingTime += Time.deltaTime;
				
				if(remainingTime >= goalTime && !IsInvoking("startFinishedState")){
					Debug.Log("Level Completed");
					setFinishedState(ChallengeResult.cleared);
					finishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.MissionCompleted");
					AudioManager.instance.PlayMusic(victoryMusic);
				}
			}
			if(selectedMode == LevelMode.EnemyKills || selectedMode == LevelMode.AmmoLimit || selectedMode == LevelMode.BossBattle){
				if(totalKills >= goalKills && !IsInvoking("startFinishedState")){
					Debug.Log("Level Completed");
					setFinishedState(ChallengeResult.cleared);
					finishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.MissionCompleted");
					AudioManager.instance.PlayMusic(victoryMusic);
				}
			}

		}
	}

	/// <summary>
	/// Ends the run from outside Update. It is ignored once isGameDone is set or while
	/// startFinishedState is pending. In Endless the run counts as cleared and reports kills and
	/// time; for example, 7 kills in 125.4 s gives "You killed 7 enemies in 02:05". Every other
	/// mode fails.
	/// </summary>
	public void setFailedLevelByKill(){
		if(!isGameDone && !IsInvoking("startFinishedState")){
			if(selectedMode == LevelMode.Endless){
				setFinishedState(ChallengeResult.cleared);
				if(totalKills == 1){
					finishText.text = "You killed " + totalKills + " enemy in " + convertToTime(remainingTime);
				}else{
					finishText.text = "You killed " + totalKills + " enemies in " + convertToTime(remainingTime);
				}
				
				// Victory music plays only when the run beat the highscore read in Awake, which is then kept.
				if(totalKills > InitialHighscore){
					switch(displayName){
					case "Jungle Endless": Settings.setHSMayanEndless(totalKills); break;
					case "Desert Endless": Settings.setHSDesertEndless(totalKills); break;
					case "City Endless": Settings.setHSCityEndless(totalKills); break;
					case "Space Endless": Settings.setHSSpaceEndless(totalKills); break;
					}
					AudioManager.instance.PlayMusic(victoryMusic);
				}else{
					AudioManager.instance.PlayMusic(defeatMusic);
				}
			}else{
				isGameFailed = true;
				Debug.Log("Level Failed :(");
				setFinishedState(ChallengeResult.played);
				finishText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InGame.MissionFailed");
				AudioManager.instance.PlayMusic(defeatMusic);
			}
		}
	}

	public void RecordingStoppedDelegate(){
		Debug.Log("Recording ended");
		recordingStopped = true;
	}


	/// <summary>
	/// unlockNextLevel has to run before the shouldLoadUnlockPanel check, because it is what sets
	/// that flag. Endless skips unlockNextLevel, so nothing unlocks there.
	/// </summary>
	void setFinishedState(ChallengeResult result){
		this.result = result;
		if(selectedMode == LevelMode.Endless){
			if(totalKills == 1){
				Everyplay.SetMetadata("challengeresult", "killed " + totalKills + " enemy in " + convertToTime(remainingTime));
			}else{
				Everyplay.SetMetadata("challengeresult", "killed " + totalKills + " enemies in " + convertToTime(remainingTime));
			}
			Everyplay.SetMetadata("challengename",(displayName));
		}else{
			unlockNextLevel(result);
			Everyplay.SetMetadata("challengeresult",(result));
			Everyplay.SetMetadata("challengename", (displayName));
		}
		
		if(shouldLoadUnlockPanel){
			showUnlockingPanel();
		}else{
			endPanel.SetActive(true);
			//give a small fraction of time to the player character to end the animtions correctly or stop them if there is any interpolation going on.
			Invoke("startFinishedState",1f);
		}
		
		

	}

	

	bool statsSaved = false;
	/// <summary>
	/// startFinishedState can run more than once, and the statsSaved guard keeps kills and shots
	/// from being counted twice. A played (failed) result also costs one deployment outside
	/// Endless.
	/// </summary>
	void setStats() {
		if(statsSaved){
			return;
		}
		if(result == ChallengeResult.played){
			StatsUtil.addUsedDeployment();
			StatsUtil.addDeath();
			if(selectedMode != LevelMode.Endless){
				DeploymentUtil.instance.removeDeployments(1);
			}
		}
		StatsUtil.addEnemyKills(totalKills);
		StatsUtil.addShotsFired(ammoUsed);
		Achievements.checkIfScoreAchievementWasAchieved();
		statsSaved = true;
	}

	/// <summary>
	/// Dims the fade element to half-black and stops recording after 2 s. It also ends play, which
	/// leaves startFinishedState's not-playing branch for the later call.
	/// </summary>
	void showUnlockingPanel(){

		GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0.5f);
		Invoke("stopRecording",2f);
		isGameDone = true;
		isGamePlaying = false;
	}
	void TestAchievementsAndLeaderboards(){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			SocialUtils.UnlockAchievement("TestAchievement");
		}
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			SocialUtils.PostScore(1000, "Sector1Level1");
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer){
			SocialUtils._ShowLeaderBoard("Sector1Level1");
		}
	}

	/// <summary>
	/// Does nothing unless the result is cleared. Each item unlock only happens while its saved
	/// status is 0, so the unlock panel appears only the first time the item is earned.
	/// </summary>
	void unlockNextLevel(ChallengeResult result){
		if(result == ChallengeResult.cleared){
			
			if(Application.platform == RuntimePlatform.IPhonePlayer && IOSAchievement != string.Empty){
				SocialUtils.UnlockAchievement(IOSAchievement);
			}else if(Application.platform == RuntimePlatform.Android && AndroidAchievement != string.Empty){
				SocialUtils.UnlockAchievement(AndroidAchievement);
			}

			

			//If you need to register an achievement to the game, do it here
			if(unlockAchievement){
				if(achievementType == Achievements.Type.WEAPON){
					if(Settings.getWeaponStatus(achievementID.ToString()) == 0){
					
						Settings.saveUnlockedWeapon(achievementID.ToString());
						
						unlockPanel.SetActive(true);
						// The image is the first child of StripPanel.
						unlockPanel.transform.Find("StripPanel").transform.GetChild(0).GetComponentInChildren<Image>().sprite = unlockImage;

						unlockPanel.transform.Find("UnlockText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(unlockText);
						shouldLoadUnlockPanel = true;
					}
				}else if(achievementType == Achievements.Type.CHARACTER){
					if(Settings.getCharStatus(achievementID.ToString()) == 0){
						Settings.saveUnlockedCharacter(achievementID.ToString());
						
						unlockPanel.SetActive(true);
						unlockPanel.transform.Find("StripPanel").transform.GetChild(0).GetComponentInChildren<Image>().sprite = unlockImage;

						unlockPanel.transform.Find("UnlockText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(unlockText);
						shouldLoadUnlockPanel = true;
					}
					



				}else if(achievementType == Achievements.Type.MODE){
					if(Settings.getModeStatus(achievementID.ToString()) == 0){
						Settings.saveUnlockedMode(achievementID.ToString());
						
						unlockPanel.SetActive(true);
						unlockPanel.transform.Find("StripPanel").transform.GetChild(0).GetComponentInChildren<Image>().sprite = unlockImage;

						unlockPanel.transform.Find("UnlockText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(unlockText);
						shouldLoadUnlockPanel = true;
					}
				}
			}

			//And here, the levels that needs to be registered
			if(levelsToUnlock != null){
				if(levelsToUnlock.Count > 0){
					foreach(string s in levelsToUnlock){
						if(s != null){
							if(s != string.Empty){
								PlayerPrefs.SetInt(s, 1);
								PlayerPrefs.Save();
							}
						}
					}
				}
			}
		}
	}

	public void setEndingScene() {
		Application.LoadLevel(Scenes.EndingScene);
	}

	/// <summary>
	/// With a Player present during play, it freezes the player, logs analytics and slides in the
	/// end message. A cleared final level then fades to black and loads the ending scene after 5 s;
	/// otherwise panel.showPanel runs with 3f, or 2f when no Player exists. When play has already
	/// stopped and no Player exists, only recording and stats are handled.
	/// </summary>
	public void startFinishedState(){
		Invoke("stopRecording",2f);
		if(isGamePlaying){
			if(GameObject.FindGameObjectWithTag("Player") != null){
				GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>().SetFinishedState();
				AnalyticsUtil.registerLevelFinished(displayName,PlayerPrefs.GetString("Character"),result.ToString(),selectedMode.ToString(),remainingTime,totalKills);
				//animate panel
				panel.transform.parent.GetChild(0).GetComponent<Animator>().Play("EndMessageVictorySlideIn");
				isGameDone = true;
				isGamePlaying = false;
				if(isFinalLevel && result == ChallengeResult.cleared){
					Invoke("setEndingScene", 5f);
					StartCoroutine(FadeToBlack());
				}else{
					StartCoroutine(panel.showPanel(3f));
				}
			}else{
				isGameDone = true;
				isGamePlaying = false;
				if(isFinalLevel && result == ChallengeResult.cleared){
					Invoke("setEndingScene", 5f);
					StartCoroutine(FadeToBlack());
				}else{
					StartCoroutine(panel.showPanel(2f));
				}
			}
		}else{
			// Play had already stopped, as when the unlock panel's button calls this.
			if(GameObject.FindGameObjectWithTag("Player") != null){
				GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>().SetFinishedState();
				if(isFinalLevel && result == ChallengeResult.cleared){
					Invoke("setEndingScene", 5f);
					StartCoroutine(FadeToBlack());
				}else{
					panel.transform.parent.GetChild(0).GetComponent<Animator>().Play("EndMessageVictorySlideIn");
					StartCoroutine(panel.showPanel(2f));
				}

			}
		}
		// Stats are attempted on every path, and setStats keeps them to one save.
		setStats();
	}

	public void stopRecording(){
		if(Settings.getEveryPlayPref() == 1){
			if(Everyplay.IsRecording()){
				Everyplay.StopRecording();
			}
		}
	}

	/// <summary>
	/// Formats seconds as mm:ss. For example, 125.4 gives minutes 2 and seconds 5, so "02:05".
	/// Negative input returns "00:00", and more than 99 minutes prints extra digits.
	/// </summary>
	private string convertToTime(float timeToConvert){
		if(timeToConvert >= 0){
			int minutes = Mathf.FloorToInt(timeToConvert/60F);
	        int seconds = Mathf.FloorToInt(timeToConvert - minutes * 60);
	        string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
	        return niceTime;
		}

		return "00:00";
	}

	bool alreadyCalled = false;
	/// <summary>
	/// alreadyCalled turns repeat calls into no-ops. The brief animation plays first and the panel
	/// is disabled 0.5 s later.
	/// </summary>
	public void RemoveBriefPanel(){

		if(!alreadyCalled){
			GameObject.Find("BriefPanel").GetComponent<Animator>().Play("MainBriefOut");
			Invoke("DisablePanelBrief",0.5f);
			alreadyCalled = true;
		}

	}

	void DisablePanelBrief(){
		GameObject.Find("PanelBrief").SetActive(false);
	}

	/// <summary>
	/// Starts one spawn. Later spawns only come from Update after the enemy cap was hit and then
	/// freed.
	/// </summary>
	public void EnableEnemyPortals(){
		if(!isTutorial){
			activatePortal();
		}
	}


	
	/// <summary>
	/// Alpha rises by each frame's time, so the screen reaches full black after about one second of
	/// frames. It waits Time.deltaTime seconds between steps.
	/// </summary>
	IEnumerator FadeToBlack(){
		float alpha = 0f;
		SpriteRenderer fade = GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>();
		while(alpha < 1f){
			alpha += Time.deltaTime;
			fade.color = new Color(0f,0f,0f,alpha);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

}
