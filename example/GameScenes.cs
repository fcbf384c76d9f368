// The host's part of the game: the scenes and prefabs the engine would load, built in code with placeholder art.
using System;
using System.Collections.Generic;
using Game.TileMapping.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the prefab references and the scene builders as static state shared by every scene.
/// MakePrefabs fills the fields and both dictionaries, and the scene builders and the later prefab
/// builders read them, so Register has to have run before any of them; BuildGameScene indexes
/// Effects by key, which throws KeyNotFoundException while the dictionary is empty.
/// </summary>
public static class GameScenes {
	public const string LevelName = "MayanLevel1", NextLevelName = "MayanLevel2";
	/// <summary>
	/// Layer numbers; masks are built from them as 1 &lt;&lt; GroundLayer, that is 1 &lt;&lt; 8 =
	/// 256, which selects the ground layer alone.
	/// </summary>
	public const int GroundLayer = 8, EnemyLayer = 9, PlayerLayer = 10;
	public const int GoalKills = 5;
	/// <summary>
	/// TileSize is the world units per tile: positions and sizes given in tiles are multiplied by
	/// it, so tile 15 lies at x = 240.
	/// </summary>
	public const float GoalTime = 20f, TileSize = 16f;

	// Prefab assets (never woken; Instantiate or Spawn makes live copies).
	public static GameObject Level, Portal, Flea, Handgun, Machinegun, Bullet, Capsule, WeaponSpawnerPrefab, Orb, MessageText;
	/// <summary>
	/// Keyed by the CharSelectionScript name constants; MakeLevel reads all six entries for the
	/// player spawner.
	/// </summary>
	public static readonly Dictionary<string, GameObject> Characters = new Dictionary<string, GameObject>();
	/// <summary>
	/// Keyed by effect name; filled before any other prefab because the spawners, pools and
	/// characters take their effects from here.
	/// </summary>
	public static readonly Dictionary<string, GameObject> Effects = new Dictionary<string, GameObject>();

	/// <summary>Makes the prefabs and registers every scene and the level asset with the engine (again after Engine.Reset).</summary>
	public static void Register () {
		// RegisterAsset on the next line reads Level, which MakePrefabs assigns last.
		Engine.Build(MakePrefabs);
		// The level prefab is registered under Prefabs/Levels/ followed by LevelName, that is
		// Prefabs/Levels/MayanLevel1.
		Engine.RegisterAsset("Prefabs/Levels/" + LevelName, Level);
		// Each scene is paired with the builder that makes its objects; the Mayan selection scene
		// uses BuildLevelSelection.
		Engine.RegisterScene(Scenes.IntroLoading, BuildIntro);
		Engine.RegisterScene(Scenes.MainMenu, BuildMainMenu);
		Engine.RegisterScene(Scenes.SectorSelection, BuildSectorSelection);
		Engine.RegisterScene(Scenes.MayanSelection, BuildLevelSelection);
		Engine.RegisterScene(Scenes.GameScene, BuildGameScene);
	}

	// ---- What a user does ----

	/// <summary>Scene 0 as the engine loads it, its first frame, then InitialLoadingScreen.InitGame: the main menu is loaded.</summary>
	public static void StartUp () {
		Engine.LoadScene(Scenes.IntroLoading);
		Engine.RunFrames(1);
		// Find returns null when no InitialLoadingScreen is active, so this call throws a
		// NullReferenceException if the intro scene did not build one.
		Find<InitialLoadingScreen>().InitGame();
		Engine.RunFrames(2);
	}

	/// <summary>From the main menu: Play, the first sector, then the level's button (LevelDescription); the game scene is loaded.</summary>
	public static void ChooseLevel (string level = LevelName) {
		Find<MMPlayButton>().goToGameScene();
		// Two frames after each press give the requested scene time to load before the next Find
		// looks for its objects.
		Engine.RunFrames(2);
		Find<SwitchSectorScript>().goBackToScene();
		Engine.RunFrames(2);
		// Every level button in the selection scene is checked, and only a button whose levelName
		// matches and whose Button is interactable is selected. For a locked level, or a name with
		// no button, nothing is selected and no error is raised.
		foreach (CheckLevelUnlock button in UnityEngine.Object.FindObjectsOfType<CheckLevelUnlock>()) {
			if (button.levelName == level && button.GetComponent<Button>().interactable) {
				LevelDescription description = button.GetComponent<LevelDescription>();
				description.setActiveDescription();
				description.setSelectedLevel(level);
			}
		}
		Engine.RunFrames(2);
	}

	/// <summary>Waits until the brief's Start button is enabled, then presses it (StartPanel.StartGame).</summary>
	public static void StartLevel () {
		StartPanel start = Find<StartPanel>();
		// Polls once per frame, so the scene keeps running while the brief plays; the wait has no
		// frame limit.
		while (!start.buton.enabled)
			Engine.RunFrames(1);
		start.StartGame();
	}

	/// <summary>
	/// Holds keys for the given seconds of game time: the arrows (left 1 s, then right and left 2 s each), X for
	/// fire (let go for a moment on each turn so the player turns round), space tapped every 3 s. Then lets go.
	/// </summary>
	public static void Play (float seconds, bool fire = true, bool move = true, bool jump = true) {
		float t = 0f;
		while (t < seconds) {
			// Phase 0 is the first second; after it each phase lasts 2 s. For t = 3.2: phase = 1 +
			// (int)(2.2 / 2) = 2 and phaseStart = 1 + 1 * 2 = 3, so the left arrow is held because
			// the phase is even.
			int phase = t < 1f ? 0 : 1 + (int)((t - 1f) / 2f);
			float phaseStart = phase == 0 ? 0f : 1f + (phase - 1) * 2f;
			Engine.SetKey(KeyCode.LeftArrow, move && phase % 2 == 0);
			Engine.SetKey(KeyCode.RightArrow, move && phase % 2 == 1);
			// X is up for the first 0.1 s of every phase, including the start of the run: at t =
			// 3.05 it is up, and from t = 3.1 it is held again.
			Engine.SetKey(KeyCode.X, fire && t - phaseStart >= 0.1f);
			// Space is held while t is at least 3 and less than 0.1 s past a multiple of 3, that
			// is from 3.0 to 3.1, from 6.0 to 6.1 and so on; a frame longer than 0.1 s can step
			// over such a window.
			Engine.SetKey(KeyCode.Space, jump && t >= 3f && t % 3f < 0.1f);
			Engine.RunFrames(1);
			// Time advances by the unscaled frame time, so a time scale of 0 does not stop the
			// loop. With seconds = 0 the body never runs and only the keys are released.
			t += Time.unscaledDeltaTime;
		}
		// Releases all four keys so none stays held during whatever runs next.
		foreach (KeyCode key in new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.X, KeyCode.Space })
			Engine.SetKey(key, false);
	}

	// ---- The game's objects, as the scripts find them ----

	public static ChallengeManager Manager { get { return FindTagged<ChallengeManager>("Map"); } }
	/// <summary>
	/// Each of these looks its tagged object up again on every access, so it returns null until
	/// that object exists and returns the new object after a scene reload.
	/// </summary>
	public static PlayerScript Player { get { return FindTagged<PlayerScript>("Player"); } }
	public static HUDScript Hud { get { return FindTagged<HUDScript>("HUD"); } }
	public static LevelSelectionScript Chooser { get { return FindTagged<LevelSelectionScript>("LevelChooser"); } }
	/// <summary>
	/// Null when no Map is found, so callers check it before use.
	/// </summary>
	public static EndPanel EndPanel { get { return Manager != null ? Manager.panel : null; } }

	/// <summary>
	/// Returns the first active object of type T that Unity finds, or null when there is none.
	/// </summary>
	public static T Find<T> () where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static T FindTagged<T> (string tag) where T : Component {
		GameObject go = GameObject.FindGameObjectWithTag(tag);
		// GetComponentInChildren also checks the tagged object itself, so a component on the root
		// or on any child is found; the result is null if nothing carries the tag.
		return go != null ? go.GetComponentInChildren<T>() : null;
	}

	// ---- Scenes ----

	public static void BuildIntro () {
		Add<LoadPreviousSettings>(Obj("Settings"));
		Add<AudioManager>(Obj("AudioManager"));
		// The language name label has no parent, so it sits at the scene root.
		Add<ChangeLanguage>(Obj("Language"), c => c.textReciver = Label("LanguageName", null));
		Add<InitialLoadingScreen>(Obj("InitialLoadingScreen"));
	}

	public static void BuildMainMenu () {
		Add<LevelChoosersCleanup>(Obj("LevelChoosersCleanup"));
		Add<MMPlayButton>(UI("PlayButton"));
		GameObject loading = UI("LoadingScreen");
		// LoadingPanel is made as a child of LoadingScreen and Description as a child of
		// LoadingPanel; the script's description field points at that inner label.
		Add<LoadingScreen>(loading, l => l.description = Label("Description", UI("LoadingPanel", loading)));
	}

	public static void BuildSectorSelection () {
		Add<LevelChoosersCleanup>(Obj("LevelChoosersCleanup"));
		GameObject panel = UI("SectorPanel");
		Text description = Label("SectorDescription", panel);
		// The AutoText starts with no text and a 1 s delay; it has to be added before the
		// SwitchSectorScript setup below reads it back with GetComponent, which would otherwise
		// give null.
		Add<AutoText>(description.gameObject, a => { a.textToType = string.Empty; a.delayTime = 1f; });
		Add<SwitchSectorScript>(panel, s => {
			// These arrays are read in parallel, one entry per sector; each has a single entry, so
			// index 0 is the Mayan sector with its target scene, image, title and description
			// keys.
			s.targetScenes = new[] { Scenes.scenes.MayanSelection };
			s.images = new[] { Blank(64, 64) };
			s.titles = new[] { "Sector.Mayan.Title" };
			s.descriptions = new[] { "Sector.Mayan.Description" };
			s.levelsToUnlockSectors = new[] { "none" };
			s.endlessLevels = new[] { string.Empty };
			s.TitleArea = Label("SectorTitle", panel);
			s.SectorDescription = description.GetComponent<AutoText>();
			s.image = Add<Image>(UI("SectorImage", panel));
			s.lockedImage = Blank(64, 64);
			s.LockedSector = "Sector.Locked.Title";
			s.LockedDescription = "Sector.Locked.Description";
		});
	}

	public static void BuildLevelSelection () {
		// Tagged LevelChooser, which the Chooser property looks up.
		Add<LevelSelectionScript>(Obj("LevelChooser", null, "LevelChooser"));
		LevelButton(LevelName, true);
		// Only the first button is always active; whether the second is interactable is left to
		// CheckLevelUnlock.
		LevelButton(NextLevelName, false);
	}

	static void LevelButton (string level, bool alwaysActive) {
		GameObject button = UI(level + "Button");
		// The Button is added first; ChooseLevel reads it with GetComponent to test interactable.
		Add<Button>(button);
		Add<CheckLevelUnlock>(button, c => { c.levelName = level; c.isAlwaysActive = alwaysActive; });
		Add<LevelDescription>(button, d => {
			d.mode = ChallengeManager.LevelMode.TimeLimit;
			// The goals as text, "5" and "20"; they match the goalKills and goalTime that
			// MakeLevel gives the ChallengeManager.
			d.values = new List<string> { GoalKills.ToString(), GoalTime.ToString() };
		});
	}

	/// <summary>
	/// MapLoading comes first: it wakes first and instantiates the level (manager, player and weapon), which
	/// look up the UI below by name and tag; the UI scripts wake after it and find the Map and the Player.
	/// </summary>
	public static void BuildGameScene () {
		Add<MapLoading>(Obj("MapLoading"));
		// The camera sits over tile (15, 7), at (240, 112) world units; moving it to z = -10 puts
		// it in front of the objects at z = 0.
		GameObject camera = Obj("Main Camera", null, "MainCamera", 0, 15 * TileSize, 7 * TileSize);
		camera.transform.position += new Vector3(0f, 0f, -10f);
		// An orthographic size of 8 * 16 = 128 is half the view height, so 256 units, or 16 tiles,
		// are seen from top to bottom.
		Add<Camera>(camera, c => { c.orthographic = true; c.orthographicSize = 8 * TileSize; });
		Add<EventSystem>(Obj("EventSystem"));
		// Tagged FadeElement; black with alpha 0, so it is invisible until its colour is changed.
		Add<SpriteRenderer>(Obj("Fade", null, "FadeElement"), r => { r.sprite = Blank(4, 4); r.color = new Color(0f, 0f, 0f, 0f); });

		// Effects must already hold these keys, or the indexer throws KeyNotFoundException.
		Add<PlayerDust>(Obj("PlayerDust", null, "PlayerDust"), d => {
			d.jumpLand = Effects["JumpDust"];
			d.doubleJump = Effects["DoubleJumpDust"];
			d.landing = Effects["LandingDust"];
			d.teleport = Effects["TeleportDust"];
		});
		// Two pools with the same effects, each tagged with its own name; EnemyLife.Die looks up
		// the one tagged EnemyExplosionPool.
		foreach (string pool in new[] { "ExplosionPool", "EnemyExplosionPool" }) {
			Add<ExplosionPooler>(Obj(pool, null, pool), p => {
				p.explosionEffects = Effects["Explosion"];
				p.explosionEffectsNoKill = Effects["Blast"];
				p.bulletImpact = Effects["Impact"];
			});
		}
		GameObject blood = Obj("BloodPool");
		ParticleSystem ps = Add<ParticleSystem>(blood);
		// The ParticleSystem made on the same object is handed to BloodPool; EnemyLife.Die finds
		// the BloodPool with FindObjectOfType.
		Add<BloodPool>(blood, b => { b.bloodPS = ps; b.orb = Orb; });

		GameObject inGame = UI("InGameUI");
		Add<Canvas>(inGame);
		// The text object is the Text on the MessageText prefab, not an object in this scene.
		Add<MessageSystem>(inGame, m => m.textObject = MessageText.GetComponent<Text>());

		// Tagged HUD, so the Hud property finds the HUDScript on this object.
		GameObject hud = UI("HUD", null, "HUD");
		Add<Canvas>(hud);
		GameObject stats = UI("StatsPanel", hud);
		Text score = Label("ScoreText", UI("ScorePanel", hud));
		Add<TextColorChanger>(score.gameObject, c => c.colors = new[] { "#FFFFFF", "#FFD700" });
		Add<HUDScript>(hud, h => {
			h.timeText = Label("TimeText", stats);
			h.killsText = Label("KillsText", stats);
			h.ammoText = Label("AmmoCount", stats);
			h.shieldText = Label("ShieldText", stats);
			h.scoreText = score;
		});
		// BossLife.Start finds this object by the name ProgressSlider, so the name must stay as it
		// is.
		GameObject progress = UI("ProgressSlider", hud);
		Add<Slider>(progress, s => { s.minValue = 0f; s.maxValue = 1f; });
		Add<ProgressSlider>(progress);
		UI("PauseButton", hud);

		GameObject briefCanvas = UI("PanelBrief");
		Add<Canvas>(briefCanvas);
		GameObject brief = UI("BriefPanel", briefCanvas);
		Add<Animator>(brief);
		Label("BriefText", brief);
		// StartPanel.buton is the Button on StartButton; StartLevel waits for its enabled flag.
		Add<StartPanel>(brief, s => s.buton = Add<Button>(UI("StartButton", brief)));

		GameObject endCanvas = UI("EndCanvas");
		Add<Canvas>(endCanvas);
		GameObject message = UI("EndMessage", endCanvas);
		Add<Animator>(message);
		// Program looks this label up by the name EndText to print the end message.
		Label("EndText", message);
		GameObject end = UI("EndPanel", endCanvas);
		Add<Animator>(end);
		Add<EndPanel>(end);
		GameObject buttons = UI("ButtonsPanel", end);
		Add<HorizontalLayoutGroup>(buttons);
		UI("RetryButton", buttons);
		Add<NextLevel>(UI("NextButton", buttons));
		Add<CheckLevelMode>(UI("ChallengesButton", buttons));
		Add<CheckLevelMode>(UI("MenuButton", buttons));

		GameObject pause = UI("PausePanel");
		Add<Animator>(pause);
		Add<PausePanel>(pause);
		// This label has the same name, BriefText, as the brief's label, and ButtonsPanel below
		// repeats the end panel's name, so a lookup by name may return either.
		Add<MissionBriefPause>(Label("BriefText", pause).gameObject);
		UI("ResumeButton", UI("ButtonsPanel", pause));

		GameObject unlock = UI("UnlockPanel");
		Add<Image>(UI("Picture", UI("Slot", UI("StripPanel", unlock))));
		Label("UnlockText", unlock);

		GameObject support = UI("SupportCanvas");
		// The support canvas starts with its Canvas disabled; the deployments label still exists
		// under it.
		Add<Canvas>(support, c => c.enabled = false);
		Add<SetDeployments>(Label("DeploymentsLeftNumber", support).gameObject);
	}

	// ---- Prefabs ----

	static void MakePrefabs () {
		// Clearing drops the prefabs of an earlier Register, so a rebuild after Engine.Reset holds
		// only the new ones.
		Characters.Clear();
		Effects.Clear();
		// Ten effects, each made by Effect with the default 0.5 s ttl.
		foreach (string fx in new[] { "JumpDust", "DoubleJumpDust", "LandingDust", "TeleportDust", "Explosion", "Blast", "Impact",
				"CapsuleFlash", "EnemyTeleport", "PlayerTeleport" })
			Effects[fx] = Effect(fx);
		// Bullet is built before the weapons, whose Shoot.bullet reads this field; the weapons in
		// turn come before the characters and the level, which reference them.
		Bullet = Prefab("Bullet", "PlayerAmmo", 0, 6, 4);
		Box(Bullet, 6, 4, true);
		Add<Rigidbody2D>(Bullet, r => r.gravityScale = 0f);
		// Its platformMask is 256, the ground layer alone, which is where Wall puts the room's
		// walls.
		Add<bulletScript>(Bullet, b => { b.timeToLive = 1.5f; b.speed = 400f; b.damage = 1f; b.platformMask = 1 << GroundLayer; });
		Engine.MakePrefab(Bullet);
		Handgun = Weapon("Handgun", 250f, 60, "Weapon.Handgun");
		Machinegun = Weapon("Machinegun", 100f, 120, "Weapon.Machinegun");

		Capsule = Prefab("WeaponCapsule", null, 0, 12, 12);
		Box(Capsule, 12, 12, true);
		Add<WeaponPickup>(Capsule, p => p.timeToLive = 8f);
		Engine.MakePrefab(Capsule);
		WeaponSpawnerPrefab = Prefab("WeaponSpawner");
		// The spawner offers only the machinegun, the same weapon MakeLevel selects; it waits 2 s
		// at first and has a spawnRate of 6.
		Add<WeaponSpawner>(WeaponSpawnerPrefab, s => {
			s.prefabs = new List<WeaponSpawner.WeaponPrefab> {
				new WeaponSpawner.WeaponPrefab { weapon = ChallengeManager.WeaponType.Machinegun, weaponPrefab = Machinegun }
			};
			s.capsule = Capsule;
			s.explosion = Effects["CapsuleFlash"];
			s.spawnRate = 6f;
			s.initialWaitTime = 2f;
		});
		Engine.MakePrefab(WeaponSpawnerPrefab);

		Orb = Prefab("Orb", "Orb", 0, 8, 8);
		Box(Orb, 8, 8, true);
		Add<OrbScript>(Orb, o => o.sound = Clip("Orb"));
		Add<RecycleScript>(Orb);
		Engine.MakePrefab(Orb);

		Flea = Prefab("Flea", "Enemy", EnemyLayer, 16, 12);
		Box(Flea, 16, 12, false);
		Add<Rigidbody2D>(Flea, r => r.isKinematic = true);
		Add<CharacterController2D>(Flea, c => c.platformMask = 1 << GroundLayer);
		Add<FleaScript>(Flea, f => { f.runSpeed = 60f; f.gravity = -900f; f.platformMask = 1 << GroundLayer; });
		// EnemyLife.OnEnable scales lifePoints by the level's enemyLifeMultiplier, here 3 * 1 = 3,
		// so three hits of damage 1 bring a flea to 0.
		Add<EnemyLife>(Flea, l => { l.lifePoints = 3f; l.damageSound = Clip("Hit"); });
		Engine.MakePrefab(Flea);
		// The portal gets a 24 x 24 sprite but no collider, and it holds the EnemyTeleport effect
		// as its teleportObject.
		Portal = Prefab("EnemySpawner", null, 0, 24, 24);
		Add<EnemySpawner>(Portal, s => {
			s.prefabs = new List<EnemySpawner.EnemyPrefab> {
				new EnemySpawner.EnemyPrefab { enemy = ChallengeManager.EnemyType.Flea, enemyPrefab = Flea }
			};
			s.teleportObject = Effects["EnemyTeleport"];
			s.spawnRate = 1f;
			s.spawnRound = 1;
		});
		Engine.MakePrefab(Portal);

		// MessageText is a UI object with a RectTransform, so it is made directly instead of
		// through Prefab.
		MessageText = new GameObject("MessageText", typeof(RectTransform));
		Add<Text>(MessageText);
		Add<Message>(MessageText);
		Add<RecycleScript>(MessageText);
		Engine.MakePrefab(MessageText);

		GameObject shield = Engine.MakePrefab(Prefab("Shield", null, 0, 24, 28));
		GameObject deathParticle = Prefab("DeathParticle", null, 0, 4, 4);
		Add<ParticleDeathScript>(deathParticle);
		Engine.MakePrefab(deathParticle);
		GameObject spiral = Prefab("TeleportParticle", null, 0, 4, 4);
		Add<ParticleInitialScript>(spiral, p => { p.radius = 30f; p.maxMovement = 5f; p.radiusDecayValue = 1f; p.ttl = 1f; });
		Engine.MakePrefab(spiral);
		GameObject teleport = Effects["PlayerTeleport"];
		// All six characters share the same shield, teleport effect, spiral and death particle
		// prefabs.
		foreach (string name in new[] { CharSelectionScript.Lillith, CharSelectionScript.Alien, CharSelectionScript.Robot,
				CharSelectionScript.Dude, CharSelectionScript.Scientist, CharSelectionScript.Colonel })
			Characters[name] = Character(name, shield, teleport, spiral, deathParticle);

		// Built last, since the level reads Handgun, WeaponSpawnerPrefab, Portal and all six
		// Characters.
		Level = MakeLevel();
	}

	public static GameObject Weapon (string name, float cadence, int ammo, string displayName) {
		GameObject weapon = Prefab(name, null, 0, 12, 6);
		Box(weapon, 12, 6, true);
		// Each weapon starts full, with currentAmmo set to maxAmmo: 60 for the handgun and 120 for
		// the machinegun.
		Add<WeaponOptions>(weapon, o => { o.firingCadence = cadence; o.maxAmmo = ammo; o.currentAmmo = ammo; o.recoil = 10f; o.displayName = displayName; });
		// The shot clip is named after the weapon, for example HandgunShot.
		Add<Shoot>(weapon, s => { s.bullet = Bullet; s.poolSize = 10; s.sound = Clip(name + "Shot"); });
		Add<ScreenShake>(weapon, s => { s.intensity = 2f; s.degradation = 0.8f; s.direction = Vector2.right; });
		return Engine.MakePrefab(weapon);
	}

	public static GameObject Character (string name, GameObject shield, GameObject teleport, GameObject spiral, GameObject deathParticle) {
		// Tagged Player on layer 10, so the Player property and BossLife find it once it is
		// spawned.
		GameObject player = Prefab(name, "Player", PlayerLayer, 16, 24);
		Box(player, 16, 24, true);
		Add<Rigidbody2D>(player, r => r.isKinematic = true);
		Add<CharacterController2D>(player, c => c.platformMask = 1 << GroundLayer);
		Add<Animator>(player);
		Add<PlayerScript>(player, p => {
			p.CharacterName = name;
			p.gravity = -900f;
			p.runSpeed = 120f;
			p.jumpHeight = 40f;
			p.shieldEffect = shield;
			p.teleportObject = teleport;
			p.initialParticles = spiral;
			p.jumpSound = Clip("Jump");
			p.landSound = Clip("Land");
			p.dieSound = Clip("Die");
			p.ShieldDownSound = Clip("ShieldDown");
			p.ShieldUpSound = Clip("ShieldUp");
		});
		Add<WeaponHandler>(player, w => { w.weaponList = new List<GameObject> { Handgun, Machinegun }; w.sound = Clip("Pickup"); });
		Add<PlayerController>(player);
		Add<MegamanParticles>(player, m => { m.particleType = deathParticle; m.initialParticle = teleport; });
		return Engine.MakePrefab(player);
	}

	/// <summary>
	/// A 30 x 20 tile room: floor, walls and ceiling on the ground layer, tagged Wall; two portal points near the
	/// walls, a weapon capsule point in the middle, the player spawner at the centre.
	/// </summary>
	static GameObject MakeLevel () {
		// Tagged Map, which the Manager property and EnemyLife.Awake use to find the
		// ChallengeManager.
		GameObject level = Prefab(LevelName, "Map");
		Add<ChallengeManager>(level, m => {
			m.displayName = "Jungle 1";
			m.selectedMode = ChallengeManager.LevelMode.TimeLimit;
			m.goalKills = GoalKills;
			m.goalTime = GoalTime;
			m.maximumEnemies = 3;
			m.enemySpawningRate = 1f;
			m.enemyLifeMultiplier = 1f;
			m.selectedEnemies = new List<ChallengeManager.EnemyType> { ChallengeManager.EnemyType.Flea };
			m.enemyList = new List<ChallengeManager.EnemyWave>();
			m.selectedWeapons = new List<ChallengeManager.WeaponType> { ChallengeManager.WeaponType.Machinegun };
			m.starterWeapon = Handgun;
			// The starting ammo is 60, the same as the handgun's maxAmmo.
			m.starterAmmo = 60;
			m.weaponSpawner = WeaponSpawnerPrefab;
			// Lists NextLevelName, whose PlayerPrefs value Program prints at the end.
			m.levelsToUnlock = new List<string> { NextLevelName };
			m.defeatMusic = Clip("Defeat");
			m.victoryMusic = Clip("Victory");
			m.MissionBrief = string.Empty;
			m.unlockText = string.Empty;
			m.AndroidAchievement = string.Empty;
			m.IOSAchievement = string.Empty;
		});
		GameObject tiles = Obj("Tilemap", level);
		Add<TileMap>(tiles, t => {
			t.Columns = 30;
			t.Rows = 20;
			t.TileWidth = TileSize;
			t.TileHeight = TileSize;
			t.portalToSpawn = Portal;
			t.portalPoints = new List<Vector2> { new Vector2(4, 2), new Vector2(26, 2) };
			t.weaponSpawnPoints = new List<Vector2> { new Vector2(15, 4) };
		});
		// Arguments are the centre and size in tiles: the floor at (15, 0.5) with size 30 x 1
		// covers x 0 to 30 and y 0 to 1 tiles, that is y 0 to 16 world units; the side walls lie
		// just outside columns 0 and 29.
		Wall(level, "Floor", 15, 0.5f, 30, 1);
		Wall(level, "Ceiling", 15, 19.5f, 30, 1);
		Wall(level, "LeftWall", -0.5f, 10, 1, 20);
		Wall(level, "RightWall", 30.5f, 10, 1, 20);
		// The spawner stands at tile (15, 2.5), that is (240, 40); a 24-unit-high player centred
		// there has its bottom at 28, 12 units above the floor's top at 16.
		GameObject spawner = Obj("PlayerSpawner", level, null, 0, 15 * TileSize, 2.5f * TileSize);
		Add<PlayerSpawner>(spawner, s => {
			s.lillithPrefab = Characters[CharSelectionScript.Lillith];
			s.alienPrefab = Characters[CharSelectionScript.Alien];
			s.robotPrefab = Characters[CharSelectionScript.Robot];
			s.dudePrefab = Characters[CharSelectionScript.Dude];
			s.scientistPrefab = Characters[CharSelectionScript.Scientist];
			s.colonelPrefab = Characters[CharSelectionScript.Colonel];
		});
		return Engine.MakePrefab(level);
	}

	public static void Wall (GameObject level, string name, float x, float y, float w, float h) {
		// x and y are scaled to world units and placed relative to the level, so they mark the
		// wall's centre; the collider keeps its default zero offset.
		GameObject wall = Obj(name, level, "Wall", GroundLayer, x * TileSize, y * TileSize);
		// Solid rather than a trigger, on the ground layer that the platform masks select.
		Box(wall, w * TileSize, h * TileSize, false);
	}

	/// <summary>A short-lived effect: a sprite that goes back to its pool (or away) after ttl seconds.</summary>
	public static GameObject Effect (string name, float ttl = 0.5f) {
		GameObject fx = Prefab(name, null, 0, 8, 8);
		Add<RecycleScript>(fx, r => { r.autoCall = true; r.ttl = ttl; });
		return Engine.MakePrefab(fx);
	}

	// ---- Building blocks ----

	public static GameObject Prefab (string name, string tag = null, int layer = 0, int w = 0, int h = 0) {
		GameObject go = Obj(name, null, tag, layer);
		// Without a width the object gets no SpriteRenderer, as with the level and the weapon
		// spawner.
		if (w > 0)
			Add<SpriteRenderer>(go, r => r.sprite = Blank(w, h));
		return go;
	}

	public static GameObject Obj (string name, GameObject parent = null, string tag = null, int layer = 0, float x = 0f, float y = 0f) {
		GameObject go = new GameObject(name);
		if (tag != null)
			go.tag = tag;
		go.layer = layer;
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static GameObject UI (string name, GameObject parent = null, string tag = null) {
		// UI objects get a RectTransform from the start; unlike Obj, this sets no layer or
		// position.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (tag != null)
			go.tag = tag;
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static Text Label (string name, GameObject parent) {
		return Add<Text>(UI(name, parent));
	}

	public static void Box (GameObject go, float w, float h, bool trigger) {
		Add<BoxCollider2D>(go, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });
	}

	public static T Add<T> (GameObject go, Action<T> set = null) where T : Component {
		// set runs right after the component is added, so each builder's field values are in place
		// before Add returns the component.
		T c = go.AddComponent<T>();
		if (set != null)
			set(c);
		return c;
	}

	/// <summary>Placeholder art: a blank w x h texture as a sprite of w x h world units.</summary>
	public static Sprite Blank (int w, int h) {
		return Sprite.Create(new Texture2D(w, h), new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f), 1f);
	}

	/// <summary>Placeholder sound: a silent tenth of a second.</summary>
	public static AudioClip Clip (string name) {
		// 4410 samples at 44100 Hz on one channel last 0.1 s.
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}
}
