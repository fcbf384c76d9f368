/*
 * Drives the game's service features through loaded scenes and checks what they leave behind:
 * rewarded and plain ads and the deployments they grant, the no-ads purchase, replay recording,
 * leaderboards and achievements, music and sound, and the switch between pointer and pad input.
 * Most tests reach a level through StartUp, ChooseLevel and StartLevel, then build the service's
 * objects into the loaded scene with Engine.Build so they wake as they would in a shipped scene.
 * The assertions read the recorded state of Advertisement, SoomlaStore, Everyplay, SocialUtils and
 * the audio sources. Where a test calls Restart, it sets the platform or goal time again
 * afterwards.
 */
using System.Linq;
using InControl;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

/// <summary>Ads, the no-ads purchase, recording, leaderboards, audio and pad-aware UI.</summary>
public class ServiceTests : GameTest {
	/// <summary>
	/// Reads the same DeploymentUtil singleton that the ad button pays into, so the tests see each
	/// reward as soon as ShowAd returns.
	/// </summary>
	static int Deployments { get { return DeploymentUtil.instance.getDeploymentsLeft(); } }

	// The objects a scene holds for a service, added to the loaded scene (they wake when Build returns).
	static T Added<T> (string name, GameObject parent = null, System.Action<T> set = null) where T : Component {
		// The component is assigned inside the build callback, so c is only set once Build has
		// run. Fields that set assigns are therefore in place before the component wakes.
		T c = null;
		Engine.Build(() => c = Add(UI(name, parent), set));
		return c;
	}

	// The ad button: on the game scene's support canvas, or on a canvas of its own; the pop-up beside it.
	static Ads AdButton () {
		GameObject support = GameObject.Find("SupportCanvas");
		// Reuses the support canvas when the game scene already has one, as after RetryLevel.
		// Otherwise it builds a bare canvas, so the button always has a panel to hide.
		if (support == null)
			Engine.Build(() => Add<Canvas>(support = UI("SupportCanvas")));
		// The pop-up is built first so that its object can be handed to the button in the same
		// setter.
		Animator popUp = Added<Animator>("InternetPopUp");
		return Added<Ads>("AdButton", support, a => { a.supportPanel = support; a.popUp = popUp.gameObject; });
	}

	static Animator PopUp { get { return GameObject.Find("InternetPopUp").GetComponent<Animator>(); } }

	static PausePanel Escape () {
		// Escape is held across two frames before release, and the PausePanel it opens is returned
		// for the test to drive.
		Engine.SetKey(KeyCode.Escape, true);
		Engine.RunFrames(2);
		Engine.SetKey(KeyCode.Escape, false);
		return Find<PausePanel>();
	}

	[Fact]
	public void AnAdOnTheSupportCanvasGivesTenDeployments () {
		Engine.SetPlatform(RuntimePlatform.Android);
		StartUp();
		ChooseLevel();
		StartLevel();
		// With ten deployments removed, the retried level is expected to come up with its support
		// canvas enabled.
		DeploymentUtil.instance.removeDeployments(10);
		Escape().RetryLevel();
		Canvas support = GameObject.Find("SupportCanvas").GetComponent<Canvas>();
		Assert.True(support.enabled);
		AdButton().ShowAd();
		// With the default result, one ShowAd shows only the rewarded zone. That single finished
		// ad pays ten deployments and hides the support canvas.
		Assert.Equal(new[] { "rewardedVideoZone" }, Advertisement.Shown);
		Assert.Equal(10, Deployments);
		Assert.False(support.enabled);
		Assert.Equal("10", GameObject.Find("DeploymentsLeftNumber").GetComponent<Text>().text);
	}

	[Fact]
	public void RewardedAdPaysWhenFinishedPlainAdAlsoWhenSkippedFailuresShowThePopUp () {
		Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
		Ads ads = AdButton();
		// Deployments start at 10, as AdsAreSetUpOnPhonesOnly also shows. A skipped rewarded ad
		// therefore pays nothing and leaves them at 10.
		Advertisement.NextResult = ShowResult.Skipped;
		ads.ShowAd();
		Assert.Equal(10, Deployments);
		// A failed ad pays nothing and plays the InternetPopUp state once.
		Advertisement.NextResult = ShowResult.Failed;
		ads.ShowAd();
		Assert.Equal(1, PopUp.playCount);
		Assert.Equal("InternetPopUp", PopUp.currentState);

		// When the rewarded zone is not ready, the button falls back to nonRewardedAds, which pays
		// even when skipped. Deployments go from 10 to 20, then to 30 on Finished.
		Advertisement.NotReadyZones.Add("rewardedVideoZone");
		Advertisement.NextResult = ShowResult.Skipped;
		ads.ShowAd();
		Assert.Equal(20, Deployments);
		Assert.Equal("nonRewardedAds", Advertisement.Shown.Last());
		Assert.False(GameObject.Find("SupportCanvas").GetComponent<Canvas>().enabled);
		Advertisement.NextResult = ShowResult.Finished;
		ads.ShowAd();
		Assert.Equal(30, Deployments);
		Advertisement.NextResult = ShowResult.Failed;
		ads.ShowAd();
		Assert.Equal(2, PopUp.playCount);

		// With neither zone ready, nothing is shown and the pop-up plays a third time. Shown still
		// holds the five earlier attempts (skip, fail, skip, finish, fail), and deployments stay
		// at 30.
		Advertisement.NotReadyZones.Add("nonRewardedAds");
		ads.ShowAd();
		Assert.Equal(3, PopUp.playCount);
		Assert.Equal(5, Advertisement.Shown.Count);
		Assert.Equal(30, Deployments);
	}

	[Fact]
	public void AdsAreSetUpOnPhonesOnly () {
		// Only Android and iPhone initialise ads; the Linux player leaves Advertisement
		// uninitialised. Restart before each platform makes every pass start uninitialised.
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.Android, RuntimePlatform.IPhonePlayer }) {
			Restart();
			Engine.SetPlatform(platform);
			Added<AdsAndAnalyticsIntegration>("Integration");
			Engine.RunFrames(1);
			Assert.Equal(platform != RuntimePlatform.LinuxPlayer, Advertisement.isInitialized);
		}
		// After Restart the ads were never set up here, so the button shows nothing, opens the
		// pop-up and leaves the ten starting deployments alone.
		Restart();
		AdButton().ShowAd();
		Assert.Empty(Advertisement.Shown);
		Assert.Equal("InternetPopUp", PopUp.currentState);
		Assert.Equal(10, Deployments);
	}

	// The main menu's no-ads offer: the store button (IAPUtil, PremiumCheck as shipped) that hides once bought.
	static IAPUtil NoAdsOffer () {
		IAPUtil iap = null;
		Engine.Build(() => {
			GameObject offer = UI("NoAdsButton");
			iap = Add<IAPUtil>(offer);
			Add<PremiumCheck>(offer);
			Add<NoAdsChecker>(offer);
		});
		// One frame lets the three components on the button run, so activeSelf already reflects a
		// stored purchase, as the check after Restart relies on.
		Engine.RunFrames(1);
		return iap;
	}

	[Fact]
	public void TheStoreAnswersUnpaidAndOnlyAMarketPurchaseTurnsAdsOff () {
		StartUp();
		IAPUtil iap = NoAdsOffer();
		// A purchase request and a restore reach the store, but neither sets no_ads or hides the
		// offer.
		iap.purchaseNoAds();
		iap.restorePurchases();
		Engine.RunFrames(5);
		Assert.Equal(new[] { IAPAsset.NO_ADDS_PRODUCT_ID }, SoomlaStore.PurchaseRequests);
		Assert.True(SoomlaStore.TransactionsAlreadyRestored());
		Assert.Equal(0, PlayerPrefs.GetInt("no_ads"));
		Assert.True(iap.gameObject.activeSelf);

		// A round trip through the game scene and back to the main menu still leaves the offer
		// showing.
		Find<MMPlayButton>().goToGameScene();
		Engine.RunFrames(2);
		Find<SwitchSectorScript>().goBackToScene();
		Engine.RunFrames(2);
		Engine.LoadScene(Scenes.MainMenu);
		iap = NoAdsOffer();
		Assert.True(iap.gameObject.activeSelf);
		// Only a completed market purchase sets no_ads to 1 and hides the button at once.
		SoomlaStore.CompletePurchaseForTest(IAPAsset.NO_ADDS_PRODUCT_ID);
		Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
		Assert.False(iap.gameObject.activeSelf);

		// The purchase outlasts Restart, so a fresh offer starts hidden.
		Restart();
		StartUp();
		Assert.False(NoAdsOffer().gameObject.activeSelf);
	}

	[Fact]
	public void RecordingFollowsTheLevelAndItsReplayCanBeShared () {
		StartUp();
		Find<MMPlayButton>().goToEveryPlay();
		Assert.Equal(1, Everyplay.ShowCount);
		// A two-second goal lets the level end well inside the eight seconds run below.
		Level.GetComponent<ChallengeManager>().goalTime = 2f;
		ChooseLevel();
		StartLevel();
		Assert.True(Everyplay.IsRecording());
		// Pausing pauses the recording, and hiding the panel resumes it.
		PausePanel pause = Escape();
		Assert.True(Everyplay.IsPaused());
		pause.hidePanel();
		Assert.False(Everyplay.IsPaused());
		Engine.RunSeconds(8f);
		// The recording stops with the level and is tagged with its result and name. With no
		// firing, the result is played.
		Assert.False(Everyplay.IsRecording());
		Assert.Equal(ChallengeManager.ChallengeResult.played, Everyplay.Metadata["challengeresult"]);
		Assert.Equal("Jungle 1", Everyplay.Metadata["challengename"]);
		GameObject replay = Added<RecordingChecker>("ReplayPanel").gameObject;
		Assert.True(replay.activeSelf);
		replay.AddComponent<EPThumbnail>().showModal();
		Assert.Equal(1, Everyplay.SharingModalCount);
	}

	[Fact]
	public void RecordingCheckerNeedsARecordingStartedAndStopped () {
		StartUp();
		ChooseLevel();
		// Each checker is a new object, so it judges the recording state at the moment it wakes.
		// It shows only after a recording has both started and stopped.
		Assert.False(Added<RecordingChecker>("Before").gameObject.activeSelf);
		StartLevel();
		Assert.False(Added<RecordingChecker>("While").gameObject.activeSelf);
		Manager.stopRecording();
		Assert.True(Added<RecordingChecker>("After").gameObject.activeSelf);

		Restart();
		StartUp();
		// With the Everyplay setting off, even a stopped recording keeps the checker hidden.
		Settings.setEveryPlayPref(0);
		ChooseLevel();
		StartLevel();
		Everyplay.StopRecording();
		Assert.False(Added<RecordingChecker>("Unwatched").gameObject.activeSelf);
	}

	[Fact]
	public void LeaderboardsAndKillTotalsReachThePlatformServices () {
		ChallengeManager level = Level.GetComponent<ChallengeManager>();
		level.AndroidLeaderboardId = "board.android";
		level.IosLeaderboardId = "board.ios";
		level.goalTime = 1f;
		// 600 stored kills are past both thresholds, so ending a level on Android unlocks Kills100
		// and Kills500.
		PlayerPrefs.SetInt(StatsUtil.enemyKills, 600);
		Engine.SetPlatform(RuntimePlatform.Android);
		StartUp();
		ChooseLevel();
		LeaderBoardButton board = Added<LeaderBoardButton>("LeaderboardButton");
		board.showLeaderboard();
		Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
		board.showLeaderboard();
		// On the Linux player, showLeaderboard records nothing, so only the Android and iOS ids
		// appear.
		Engine.SetPlatform(RuntimePlatform.LinuxPlayer);
		board.showLeaderboard();
		Assert.Equal(new[] { "board.android", "board.ios" }, SocialUtils.ShownLeaderboards);
		Engine.SetPlatform(RuntimePlatform.Android);
		StartLevel();
		Engine.RunSeconds(5f);
		Assert.Equal(new[] { "Kills100", "Kills500" }, SocialUtils.UnlockedAchievements);

		// After Restart no platform is set again, and the finished level unlocks no achievement.
		Restart();
		Level.GetComponent<ChallengeManager>().goalTime = 1f;
		StartUp();
		ChooseLevel();
		StartLevel();
		Engine.RunSeconds(5f);
		Assert.True(Manager.isGameDone);
		Assert.Empty(SocialUtils.UnlockedAchievements);
	}

	// Menu music and a button sound (MusicLoader, SoundLoader); the level's end music (ChallengeMusicLoader).
	static AudioClip Music () { return Added<MusicLoader>("Music", null, m => m.song = Clip("Theme")).song; }
	static void Click () { Added<SoundLoader>("Button", null, s => s.sound = Clip("Click")).PlaySound(); }

	[Fact]
	public void MusicAndSoundsPlayThroughTheAudioManager () {
		StartUp();
		AudioManager audio = AudioManager.instance;
		AudioClip theme = Music();
		Click();
		// One frame lets the loaders hand their clips to AudioManager: the theme loops on the
		// music source and the click is a one-shot on the sound source.
		Engine.RunFrames(1);
		Assert.Same(theme, audio._musicSource.clip);
		Assert.True(audio._musicSource.isPlaying && audio._musicSource.loop);
		Assert.Equal("Click", audio._soundSource.lastOneShot.name);
		Level.GetComponent<ChallengeManager>().goalTime = 1f;
		ChooseLevel();
		// With a one-second goal and no firing, the level ends in defeat, and the defeat clip
		// replaces the theme.
		AudioClip defeat = Added<ChallengeMusicLoader>("ChallengeMusic", null, c => { c.defeat = Clip("Lost"); c.victory = Clip("Won"); }).defeat;
		Engine.RunFrames(1);
		StartLevel();
		Engine.RunSeconds(3f);
		// The same AudioManager survives the move into the game scene.
		Assert.Same(audio, AudioManager.instance);
		Assert.Same(defeat, audio._musicSource.clip);
		Assert.True(audio._musicSource.isPlaying);
		// A MusicLoader with no song stops the music that is playing.
		Added<MusicLoader>("Silence");
		Engine.RunFrames(1);
		Assert.False(audio._musicSource.isPlaying);
	}

	[Fact]
	public void MusicAndSoundsAreSilentWhenTheirSettingIsOff () {
		StartUp();
		// With both settings at 0, neither source plays anything through the menu or the level.
		Settings.setMusicPref(0);
		Settings.setSoundFXPref(0);
		AudioManager audio = AudioManager.instance;
		Music();
		Click();
		Level.GetComponent<ChallengeManager>().goalTime = 1f;
		ChooseLevel();
		StartLevel();
		GameScenes.Play(3f);
		Assert.True(Manager.isGameDone);
		Assert.False(audio._musicSource.isPlaying);
		Assert.Equal(0, audio._musicSource.playCount);
		Assert.Equal(0, audio._soundSource.oneShotCount);

		// Turning sound back on takes effect for the next click without running a frame.
		Settings.setSoundFXPref(1);
		Click();
		Assert.Equal(1, audio._soundSource.oneShotCount);
	}

	// A menu's event system with its three input modules, a button and a toggle, the checker and the first selection.
	static EventSystem Menu () {
		EventSystem events = null;
		Engine.Build(() => {
			GameObject es = Obj("EventSystem");
			events = Add<EventSystem>(es);
			Add<StandaloneInputModule>(es);
			Add<TouchInputModule>(es);
			Add<InControlInputModule>(es);
			Add<Button>(UI("PlayButton"));
			Add<Toggle>(UI("MusicToggle"));
			Add<UINavigationChecker>(Obj("NavigationChecker"));
			Add<EMSelected>(UI("FirstSelected"));
			// The checker keeps this object only on Android, as the last test shows.
			Add<PlatformChecker>(UI("AndroidOnly"), p => p.platform = RuntimePlatform.Android);
		});
		Engine.RunFrames(1);
		return events;
	}

	/// <summary>
	/// Exactly one side is on: either the pad module alone, or the pointer and touch modules
	/// together.
	/// </summary>
	static void AssertPadModule (EventSystem events, bool pad) {
		Assert.Equal(pad, events.GetComponent<InControlInputModule>().enabled);
		Assert.Equal(!pad, events.GetComponent<StandaloneInputModule>().enabled);
		Assert.Equal(!pad, events.GetComponent<TouchInputModule>().enabled);
	}

	[Fact]
	public void MenusSwitchToPadNavigationAsPadsComeAndGo () {
		EventSystem events = Menu();
		AssertPadModule(events, false);
		// With no pad, navigation is off on the button and toggle, nothing is first selected, and
		// the Android-only object cannot be found.
		Assert.Equal(Navigation.Mode.None, Find<Button>().navigation.mode);
		Assert.Equal(Navigation.Mode.None, Find<Toggle>().navigation.mode);
		Assert.False(events.sendNavigationEvents);
		Assert.Null(events.firstSelectedGameObject);
		Assert.Null(GameObject.Find("AndroidOnly"));

		InputDevice pad = new InputDevice("Pad");
		InputManager.AttachDevice(pad);
		AssertPadModule(events, true);
		Assert.Equal(Navigation.Mode.Automatic, Find<Button>().navigation.mode);
		Assert.Equal(Navigation.Mode.Automatic, Find<Toggle>().navigation.mode);
		Assert.True(events.sendNavigationEvents);
		GameObject first = Find<EMSelected>().gameObject;
		// Re-enabling the EMSelected object is what makes it the event system's first selection.
		first.SetActive(false);
		first.SetActive(true);
		Assert.Same(first, events.firstSelectedGameObject);
		// Detaching the pad reverts to pointer input and clears the first selection.
		InputManager.DetachDevice(pad);
		AssertPadModule(events, false);
		Assert.Null(events.firstSelectedGameObject);
		Engine.LoadScene(Scenes.MainMenu);
		// A menu built after a scene reload still follows a pad attached later.
		events = Menu();
		InputManager.AttachDevice(pad);
		AssertPadModule(events, true);

		Restart();
		Engine.SetPlatform(RuntimePlatform.Android);
		// A pad attached before the menu is built puts the menu in pad mode from its first frame,
		// with FirstSelected current.
		InputManager.AttachDevice(pad);
		events = Menu();
		AssertPadModule(events, true);
		Assert.Equal(Navigation.Mode.Automatic, Find<Button>().navigation.mode);
		Assert.Equal("FirstSelected", events.currentSelectedGameObject.name);
		Assert.True(GameObject.Find("AndroidOnly").activeSelf);
	}
}
