/*
 * Plays the game scene with enemies built in code and checks portals, enemy caps, waves, damage
 * and death, walkers, fliers, bosses and hazards. The checks read positions, animator states, life
 * points and the ChallengeManager's counters. Begin edits the level's ChallengeManager before
 * StartUp, then picks and starts the level and lets one second pass. The prefab builders (Make,
 * Enemy, Walker, Grenade) create templates inside Engine.Build, and Put instantiates them at a
 * point. Time moves only through RunFrames, RunSeconds and RunUntil, so every assertion reads the
 * state after a known amount of simulated time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScenes;
using Kind = ChallengeManager.EnemyType;
using Object = UnityEngine.Object;

/// <summary>Enemies in the game scene: portals, damage and death, walkers, fliers, bosses, hazards.</summary>
public class EnemyTests : GameTest {
	/// <summary>
	/// Gravity given to each walker built here and to the Mantis.
	/// </summary>
	const float G = -900f;
	/// <summary>
	/// Layer mask with only the ground layer's bit set; it is the platform mask for the built
	/// enemies.
	/// </summary>
	const int Ground = 1 << GroundLayer;

	// ---- Portals ----

	[Fact]
	public void PortalsOpenAtPortalPointsSpawnOneEnemyOfTheLevelsTypesEachAndCloseAtTheEnd () {
		// Fleas do not walk, so each spawned enemy stays where its portal put it.
		Still();
		AddKind(Kind.Worm, Walker("Worm", speed: 0f));
		// Worms join the fleas as a second kind. The cap is 20 and the level ends after 8 s.
		ChallengeManager m = Begin(l => { l.selectedEnemies.Add(Kind.Worm); l.maximumEnemies = 20; l.goalTime = 8f; });
		EnemySpawner portal = Live<EnemySpawner>().Single();
		Vector3 at = portal.transform.position;
		// The first portal opens at one of two portal points, tile (4, 2) or tile (26, 2).
		Assert.Contains(at, new[] { new Vector3(4 * TileSize, 2 * TileSize), new Vector3(26 * TileSize, 2 * TileSize) });
		RunUntil(() => Live<EnemyLife>().Length == 1);
		Assert.Equal(at, Live<EnemyLife>()[0].transform.position);
		Assert.Equal(1, m.activeEnemies);
		// Spawning deactivates that portal, and FindObjectsOfType skips inactive objects, so the
		// single spawner found here is a new portal.
		Assert.False(portal.gameObject.activeSelf);
		Assert.Single(Live<EnemySpawner>());
		Engine.RunSeconds(6f);
		Assert.Equal(m.activeEnemies, Live<EnemyLife>().Length);
		Assert.True(Live<FleaScript>().Length > 0 && Live<WormScript>().Length > 0);
		Engine.RunSeconds(2f);
		// The 8 s goal time has passed, so the game is done and no portal is left open.
		Assert.True(m.isGameDone);
		Assert.Empty(Live<EnemySpawner>());
	}

	[Fact]
	public void NoPortalOpensAtTheEnemyCapAndAKillMakesRoomForOne () {
		Still();
		// With a cap of 2, no portal may be open once two enemies are alive. Killing one counts
		// the kill, drops the active count to 1 and opens one portal, which fills the gap within a
		// second.
		ChallengeManager m = Begin(l => l.maximumEnemies = 2);
		Engine.RunSeconds(4f);
		Assert.Equal(2, Live<EnemyLife>().Length);
		Assert.Empty(Live<EnemySpawner>());
		Kill(1);
		Assert.Equal((1, 1), (m.totalKills, m.activeEnemies));
		Assert.Single(Live<EnemySpawner>());
		Engine.RunSeconds(1f);
		Assert.Equal(2, Live<EnemyLife>().Length);
		Assert.Empty(Live<EnemySpawner>());
	}

	[Fact]
	public void DifficultyWavesAdvanceAtNextWaveAndStopAtTheLast () {
		Still();
		GameObject worm = Walker("Worm", speed: 0f);
		ChallengeManager m = Begin(l => {
			l.useDifficultyEnemyList = true;
			// Wave 0 spawns fleas every second up to 4 and moves on after 2 kills; wave 1 spawns
			// worms every 0.5 s up to 6.
			l.enemyList = new List<ChallengeManager.EnemyWave> {
				new ChallengeManager.EnemyWave { nextWave = 2, enemies = new List<GameObject> { Flea }, timeToSpawn = 1f, maxEnemies = 4 },
				new ChallengeManager.EnemyWave { nextWave = 1, enemies = new List<GameObject> { worm }, timeToSpawn = 0.5f, maxEnemies = 6 }
			};
		});
		Engine.RunSeconds(3f);
		// After 3 s, wave 0 has spawned three fleas, still under its cap of 4.
		Assert.Equal((0, 4, 3), (m.currentWave, m.maximumEnemies, Live<FleaScript>().Length));
		Kill(2);
		Engine.RunSeconds(1f);
		// Two kills move the game to wave 1: its cap and spawn rate take over, and the wave's kill
		// count restarts at 0.
		Assert.Equal((1, 6, 0.5f, 0), (m.currentWave, m.maximumEnemies, m.enemySpawningRate, m.totalWaveKills));
		Assert.Single(Live<WormScript>());
		Kill(1);
		Engine.RunSeconds(1f);
		// Wave 1 is the last, so reaching its nextWave of 1 only resets the kill count while
		// currentWave stays at 1. The remaining flea is the one killed here, and two worms are
		// alive.
		Assert.Equal((1, 0, 0, 2), (m.currentWave, m.totalWaveKills, Live<FleaScript>().Length, Live<WormScript>().Length));
	}

	// ---- Damage and death ----

	[Fact]
	public void DamageTintsAndADeathCountsTheKillExplodesBleedsDropsAnOrbAndRecycles () {
		Still();
		// A life multiplier of 2 gives the spawned flea 6 life points.
		ChallengeManager m = Begin(l => l.enemyLifeMultiplier = 2f);
		RunUntil(() => Live<EnemyLife>().Length == 1);
		EnemyLife flea = Live<EnemyLife>()[0];
		SpriteRenderer sprite = flea.GetComponent<SpriteRenderer>();
		Assert.Equal(6f, flea.lifePoints);
		flea.takeDamage(2f, 1);
		// A hit tints the sprite red for under 0.2 s. While isProtected is set, damage is ignored.
		Assert.Equal((4f, Color.red), (flea.lifePoints, sprite.color));
		Engine.RunSeconds(0.2f);
		Assert.Equal(Color.white, sprite.color);
		flea.isProtected = true;
		flea.takeDamage(10f, 1);
		Assert.Equal(4f, flea.lifePoints);
		flea.isProtected = false;
		Vector3 at = flea.transform.position;
		// The last 4 points are lethal: the flea is deactivated, the kill is counted, an explosion
		// appears where it stood, 30 blood particles are emitted, and an orb worth 1 drops at its
		// x.
		flea.takeDamage(4f, -1);
		Engine.RunFrames(1);
		Assert.False(flea.gameObject.activeSelf);
		Assert.Equal((1, 1, 0), (m.totalKills, m.totalWaveKills, m.activeEnemies));
		Assert.Contains(Live<RecycleScript>(), r => r.name.StartsWith("Explosion") && r.transform.position == at);
		Assert.Equal(30, Find<BloodPool>().bloodPS.emitCount);
		OrbScript orb = Live<OrbScript>().Single();
		Assert.Equal((at.x, 1), (orb.transform.position.x, orb.lifeValue));
		flea.gameObject.SetActive(true);
		// Reactivating the pooled flea restores its full 6 life points.
		Assert.Equal(6f, flea.lifePoints);
	}

	// ---- Walkers ----

	static readonly string[] Walkers = { "Flea", "Worm", "RedWorm", "Spider", "Scorpion", "Onis", "LittleSporeBug" };

	[Fact]
	public void WalkersWalkAndTurnAtTheWalls () {
		Begin(Quiet);
		var start = new Dictionary<Transform, bool>();
		foreach (string kind in Walkers) {
			Transform w = Put<Transform>(Walker(kind), 0f, 24f);
			// A positive x scale is read as facing left, so each walker starts 40 units from the
			// wall it faces: x 40 or x 440.
			bool left = w.localScale.x > 0f;
			w.position = new Vector3(left ? 40f : 440f, 24f);
			start[w] = left;
		}
		Engine.RunSeconds(3f);
		var x = start.Keys.ToDictionary(w => w, w => w.position.x);
		Engine.RunSeconds(0.5f);
		foreach (var (w, left) in start) {
			// After 3 s each walker must have flipped its scale to the opposite sign and be
			// walking away from that wall.
			Assert.True(w.localScale.x == (left ? -1f : 1f), w.name + " did not turn");
			Assert.True(left ? w.position.x > x[w] : w.position.x < x[w], w.name + " does not walk away from the wall");
		}
	}

	[Fact]
	public void LedgeWalkersTurnBackOrHopAtALedge () {
		Begin(Quiet);
		Wall(null, "Ledge", 15f, 10f, 6f, 1f);
		// The red worm and the spore bug start on the ledge at y 176. Over 120 frames neither may
		// drop to 168 or below, and each must turn at least once. The plain worm instead hops
		// above 200 and ends below the ledge.
		Transform[] walkers = { Put<Transform>(Walker("RedWorm"), 240f, 176f), Put<Transform>(Walker("LittleSporeBug"), 240f, 176f) };
		Transform worm = Put<Transform>(Walker("Worm"), 240f, 176f);
		float[] scale = walkers.Select(w => w.localScale.x).ToArray();
		int[] turns = new int[2];
		float wormTop = 0f;
		for (int f = 0; f < 120; f++) {
			Engine.RunFrames(1);
			for (int i = 0; i < 2; i++) {
				Assert.True(walkers[i].position.y > 168f, walkers[i].name + " fell off");
				if (walkers[i].localScale.x != scale[i]) { turns[i]++; scale[i] = walkers[i].localScale.x; }
			}
			wormTop = Mathf.Max(wormTop, worm.position.y);
		}
		Assert.All(turns, t => Assert.True(t > 0));
		Assert.True(wormTop > 200f && worm.position.y < 168f);
	}

	[Fact]
	public void WalkersGoForThePlayerInRange () {
		Begin(Quiet);
		float px = Player.transform.position.x;
		// Spider, scorpion and onis get an attack range of 100. The scorpion is placed 60 units
		// ahead of the player along its x scale. The bug re-rolls its state every 0.5 s.
		Transform spider = Put<Transform>(Walker("Spider", 100f), px - 60f, 24f);
		Transform scorpion = Put<Transform>(Walker("Scorpion", 100f), 0f, 24f);
		scorpion.position = new Vector3(px + 60f * scorpion.localScale.x, 24f);
		Transform onis = Put<Transform>(Walker("Onis", 100f), px + 80f, 24f);
		GameObject bugPrefab = Walker("LittleSporeBug");
		bugPrefab.GetComponent<LittleSporeBug>().stateInterval = 0.5f;
		LittleSporeBug bug = Put<LittleSporeBug>(bugPrefab, 60f, 24f);
		Engine.RunSeconds(0.4f);
		// Within 0.4 s the spider is jumping, above y 30, closer to the player and facing -1. The
		// scorpion is attacking, moving toward the player at more than its walking speed of 60.
		Assert.True(State(spider, "SpiderJump") && spider.position.y > 30f && spider.position.x > px - 60f && spider.localScale.x == -1f);
		Engine.RunFrames(1);
		Assert.Equal(-1f, spider.localScale.x);
		Assert.True(State(scorpion, "ScorpionAttack") && Mathf.Sign(px - scorpion.position.x) * scorpion.GetComponent<CharacterController2D>().velocity.x > 60f);
		// The onis first curls up, protected and still in place; 0.4 s later it is open again and
		// has rolled at least 1 unit toward the player.
		Assert.True(State(onis, "OniscideaBall") && onis.GetComponent<EnemyLife>().isProtected);
		Assert.Equal(px + 80f, onis.position.x, 1);
		Engine.RunSeconds(0.4f);
		Assert.False(onis.GetComponent<EnemyLife>().isProtected);
		Assert.True(onis.position.x < px + 79f);
		Assert.True(State(bug.transform, "SporeBugLauncherAttack"));
		bug.SporeLaunch();
		BeeGrenadeScript spore = Live<BeeGrenadeScript>().Single();
		Assert.Equal(bug.transform.position, spore.transform.position);
		// The launched spore starts at the bug, and its horizontal velocity has the sign opposite
		// to the bug's x scale.
		Assert.Equal(-bug.transform.localScale.x, Mathf.Sign(spore.GetComponent<Rigidbody2D>().velocity.x));
		Engine.RunSeconds(0.5f);
		Assert.True(State(bug.transform, "SporeBugLauncher"));
	}

	// ---- Fliers ----

	[Fact]
	public void FliersBounceOffWallsOrFlyAtThePlayerInSight () {
		Begin(Quiet);
		// The flier flies at 120 and starts 40 units from the wall it faces, at y 280.
		Transform flier = Put<Transform>(Enemy("Flier", 16, 16, go => Add<BasicFlyingScript>(go, f => { f.runSpeed = 120f; f.platformMask = Ground; })), 0f, 280f);
		float scale = flier.localScale.x;
		flier.position = new Vector3(scale > 0f ? 40f : 440f, 280f);
		GameObject follows = Enemy("Follower", 16, 16, go => Add<FlyingFollows>(go, f => f.runSpeed = 120f));
		// One follower starts near the player. A second one, at (400, 150), is the one expected to
		// stay within 60 of where it started; the wall is added right after.
		Transform follower = Put<Transform>(follows, 20f, 250f), hidden = Put<Transform>(follows, 400f, 150f);
		Wall(null, "Screen", 22.5f, 9f, 1f, 10f);
		Vector3 p = Player.transform.position;
		float distance = Vector2.Distance(follower.position, p), top = 0f;
		for (int f = 0; f < 60; f++) {
			Engine.RunFrames(1);
			top = Mathf.Max(top, flier.position.y);
		}
		// Within 60 frames the flier has turned, risen above 294 and come down more than 10 from
		// that peak. The near follower faces -1 and has closed more than 100 units on the player.
		Assert.Equal(-scale, flier.localScale.x);
		Assert.True(top > 294f && flier.position.y < top - 10f);
		Assert.Equal(-1f, follower.localScale.x);
		Assert.True(Vector2.Distance(follower.position, p) < distance - 100f);
		Assert.True(Vector2.Distance(hidden.position, new Vector2(400f, 150f)) < 60f);
		Transform late = Put<Transform>(follows, 100f, 250f);
		Player.gameObject.SetActive(false);
		Engine.RunFrames(2);
		// A follower spawned after the player is deactivated still moves off x 100 within two
		// frames.
		Assert.NotEqual(100f, late.position.x);
	}

	// ---- Bosses ----

	[Fact]
	public void MantisShootsRingsAndJumpsAtThePlayerIsOpenOnlyBeforeItsJumpsAndItsDeathWinsTheBossBattle () {
		GameObject bullet = Make("MantisBullet", "EnemyAmmo", 4, 4, true, go => Add<MantisBulletScript>(go, b => b.ttl = 1f));
		AddKind(Kind.Mantis, Enemy("Mantis", 32, 32, go => {
			Add<BossLife>(go, l => l.lifePoints = 10f);
			GameObject emit = Obj("Emission", go);
			Add<MantisScript>(go, s => {
				s.gravity = G; s.introWaitingTime = 1f; s.attackingTime = 1f; s.timeBetweenBulletRounds = 0.5f;
				// Four bullets per ring at speed 3, with the angle offset alternating between 0
				// and 45, so the first ring flies along the axes.
				s.numberOfBullets = 4; s.bulletsVelocity = 3f; s.changingAngles = new[] { 0, 45 }; s.mantisBullets = bullet;
				s.attackParticles = Effect("Spark"); s.ProjectileEmissionPoint = emit;
				s.jumpyWaitTime = 0.5f; s.idleTime = 1f; s.jumpImpulse = 300f; s.xAlignmentSpeed = 200f;
			});
		}));
		ChallengeManager m = Begin(l => {
			l.selectedMode = ChallengeManager.LevelMode.BossBattle;
			l.selectedEnemies = new List<Kind> { Kind.Mantis };
			l.goalKills = 1;
			l.maximumEnemies = 1;
		});
		RunUntil(() => Live<MantisScript>().Length == 1);
		MantisScript mantis = Live<MantisScript>()[0];
		BossLife life = mantis.GetComponent<BossLife>();
		Engine.RunFrames(2);
		// During the intro the boss takes no damage: its 10 life points stay at 10. It faces the
		// player, and its shake does not raise the player's shield.
		life.takeDamage(3f, 1);
		Assert.Equal(10f, life.lifePoints);
		Assert.Equal(mantis.transform.position.x < Player.transform.position.x ? -1f : 1f, mantis.transform.localScale.x);
		mantis.DoShake();
		Assert.False(Player.shield.activeSelf);
		mantis.StartAttackLogic();
		RunUntil(() => Live<MantisBulletScript>().Length > 0);
		var ring = Live<MantisBulletScript>().Select(b => b.velocity).ToList();
		Assert.Equal(4, ring.Count);
		foreach (Vector2 v in new[] { new Vector2(3f, 0f), new Vector2(0f, 3f), new Vector2(-3f, 0f), new Vector2(0f, -3f) })
			Assert.Contains(ring, r => Vector2.Distance(r, v) < 1e-3f);
		// Damage is also ignored while the Mantis is attacking.
		life.takeDamage(3f, 1);
		Assert.Equal(10f, life.lifePoints);
		RunUntil(() => !life.isProtected);
		float y = mantis.transform.position.y, dx = Mathf.Abs(mantis.transform.position.x - Player.transform.position.x);
		RunUntil(() => State(mantis.transform, "MantisAttacking"));
		Engine.RunSeconds(0.3f);
		// Once its protection drops, the Mantis jumps: 0.3 s into MantisAttacking it is more than
		// 20 higher and nearer the player on x.
		Assert.True(mantis.transform.position.y > y + 20f && Mathf.Abs(mantis.transform.position.x - Player.transform.position.x) < dx);
		life.takeDamage(10f, 1);
		Engine.RunSeconds(1.1f);
		// The Mantis is the single boss kill the goal asks for, so 1.1 s after the lethal hit the
		// boss battle ends as cleared.
		Assert.True(m.isGameDone);
		Assert.Equal(ChallengeManager.ChallengeResult.cleared, m.result);
	}

	[Fact]
	public void SporeBugTakesDamageByItsPhaseAndItsChainExplodesWhenItDies () {
		// The tile map's two waypoints give the boss places to move between.
		Level.GetComponentInChildren<Game.TileMapping.Unity.TileMap>().waypoints = new List<Vector2> { new Vector2(10f, 15f), new Vector2(30f, 15f) };
		GameObject spore = Make("SporeBullet", "EnemyAmmo", 6, 6, true, go => Add<Rigidbody2D>(go, r => r.gravityScale = 0f));
		GameObject boss = null;
		Engine.Build(() => {
			boss = Obj("SporeBugBoss");
			GameObject bug = Body(Prefab("SporeBug", "Enemy", EnemyLayer, 32, 32));
			Box(bug, 32, 32, false);
			bug.transform.SetParent(boss.transform, false);
			Add<SporeBugLife>(bug, l => { l.lifePoints = 100f; l.damageWhenIsTranslating = 0.5f; l.damageWhenIsExposed = 2f; });
			Add<SporeBugScript>(bug, s => {
				s.introWaitingTime = 0.5f; s.attackingTime = 0.5f; s.teleportingTime = 1f; s.timeBetweenBulletRounds = 0.25f; s.lifeFactor = 1f;
				s.sporeBullets = spore; s.impulseX = new Vector2(-30f, 30f); s.impulseY = new Vector2(10f, 20f); s.translationSpeed = 300f;
			});
			Add<SporeBugBossChainManager>(boss, c => { c.chainSize = 3; c.chainElement = Engine.MakePrefab(Prefab("Segment", null, 0, 8, 8)); c.howToFollow = bug; c.speed = 2f; });
			Engine.MakePrefab(boss);
		});
		ChallengeManager m = Begin(Quiet);
		Transform root = Put<Transform>(boss, 240f, 200f);
		SporeBugScript bugScript = root.GetComponentInChildren<SporeBugScript>();
		SporeBugLife life = bugScript.GetComponent<SporeBugLife>();
		Engine.RunFrames(1);
		// The root holds the bug and three chain segments, so four children.
		Assert.Equal(4, root.childCount);
		life.takeDamage(10f, 1);
		// No damage is taken during the intro or while attacking.
		Assert.Equal(100f, life.lifePoints);
		RunUntil(() => bugScript.currentState == SporeBugScript.SporeStates.AttackingState && Live<Rigidbody2D>().Any(r => r.name.StartsWith("SporeBullet")));
		Assert.False(Player.shield.activeSelf);
		life.takeDamage(10f, 1);
		Assert.Equal(100f, life.lifePoints);
		RunUntil(() => bugScript.currentState == SporeBugScript.SporeStates.TranslatingState);
		life.takeDamage(10f, 1);
		// Damage is scaled by the bug's phase. Translating takes 0.5×, so 10 becomes 5 and life
		// goes 100 to 95. Exposed takes 2×, so 10 becomes 20 and life goes 95 to 75.
		Assert.Equal(95f, life.lifePoints);
		RunUntil(() => bugScript.currentState == SporeBugScript.SporeStates.ExposedState);
		life.takeDamage(10f, 1);
		Assert.Equal(75f, life.lifePoints);
		life.takeDamage(80f, 1);
		Engine.RunFrames(3);
		// The 80-point hit kills the bug: within three frames the bug and its whole chain are gone
		// from the root, and one kill is counted.
		Assert.Equal((0, 1), (root.childCount, m.totalKills));
	}

	[Fact]
	public void QueenBeeDropsInFlightAndStingsOpenOnTheGround () {
		GameObject drop = Make("BeeDrop", "EnemyAmmo", 6, 6, true, go => Add<BeeDrop>(go));
		GameObject sting = Make("BeeSting", "EnemyAmmo", 6, 6, true, go => Add<BeeSting>(go));
		GameObject queen = Enemy("QueenBee", 32, 32, go => Add<QueenBeeScript>(go, q => {
			q.runSpeed = 100f; q.introTime = 0.5f; q.flyUpTime = 0.5f; q.flyOverTime = 1f; q.timeBetweenDrops = 0.3f;
			q.flyDownTime = 0.5f; q.stingTime = 1f; q.timeBetweenStings = 0.3f; q.drop = drop; q.sting = sting;
		}), 10f);
		Begin(Quiet);
		Transform bee = Put<Transform>(queen, 240f, 150f);
		EnemyLife life = bee.GetComponent<EnemyLife>();
		life.takeDamage(4f, 1);
		Engine.RunSeconds(1.1f);
		// The opening hit is ignored. After 1.1 s the queen is flying above y 160, still
		// protected.
		Assert.True(bee.position.y > 160f && life.isProtected);
		float x = bee.position.x;
		RunUntil(() => Live<BeeDrop>().Length >= 3);
		// While flying over, she drops at least three drops and moves more than 10 along x.
		Assert.True(bee.position.x > x + 10f);
		RunUntil(() => !life.isProtected);
		Assert.Equal(Color.red, bee.GetComponent<SpriteRenderer>().material.color);
		life.takeDamage(4f, 1);
		// On the ground she is open, with a red material, and a 4-point hit leaves 6 of 10. She
		// then stings at least twice before becoming protected again.
		Assert.Equal(6f, life.lifePoints);
		RunUntil(() => Live<BeeSting>().Length >= 2);
		RunUntil(() => life.isProtected);
	}

	[Fact]
	public void KabutoRamsAtThePlayerIsStunnedAtTheWallAndThrowsGrenadesOpenOnlyThen () {
		GameObject grenade = Grenade("Grenade", 0f);
		GameObject prefab = Enemy("Kabuto", 32, 24, go => {
			Add<KabutoLife>(go, l => { l.lifePoints = 20f; l.damageWhenIsAttacking = 0.5f; });
			Add<Kabuto>(go, k => {
				k.runSpeed = 30f; k.ramSpeed = 300f; k.jumpHeight = 0f; k.grenade = grenade; k.throwRangeX = new Vector2(50f, 150f); k.throwRangeY = new Vector2(50f, 90f);
				// The wall check reaches 100 units. The default mask adds the player's layer to
				// the ground.
				k.platformMask = Ground; k.defaultMask = Ground | 1 << PlayerLayer; k.wallCheckDistance = 100; k.head = Obj("Head", go);
				k.stunnedTime = 1f; k.attackTime = 1f; k.timeBetweenAttacks = 0.5f; k.ramPreparingTime = 0.5f;
			});
		});
		Begin(Quiet);
		Kabuto kabuto = Put<Kabuto>(prefab, 400f, 28.5f);
		KabutoLife life = kabuto.GetComponent<KabutoLife>();
		kabuto.StartLogic();
		Engine.RunFrames(1);
		// Right after StartLogic the Kabuto is ramming and protected.
		Assert.Equal((Kabuto.States.Ram, true), (kabuto.currentState, life.isProtected));
		Player.transform.position = new Vector3(460f, 28f);
		life.takeDamage(2f, 1);
		Engine.RunSeconds(0.4f);
		// The hit taken during the ram is ignored. After 0.4 s it still sits at x 400, since its
		// ram preparation lasts 0.5 s.
		Assert.Equal(400f, kabuto.transform.position.x, 1);
		RunUntil(() => kabuto.currentState == Kabuto.States.Stunned);
		Assert.True(kabuto.transform.position.x < 20f && !life.isProtected);
		life.takeDamage(2f, 1);
		RunUntil(() => kabuto.currentState == Kabuto.States.Attack);
		life.takeDamage(2f, 1);
		// It is open only when stunned or attacking. Stunned it takes the full 2; attacking it
		// takes 2 × 0.5 = 1. So 20 - 2 - 1 = 17.
		Assert.Equal(17f, life.lifePoints);
		Assert.NotEmpty(Live<BeeGrenadeScript>());
		RunUntil(() => kabuto.currentState == Kabuto.States.Walk);
		// Back to walking, it is protected again and faces -1.
		Assert.True(life.isProtected && kabuto.transform.localScale.x == -1f);
	}

	// ---- Hazards ----

	[Fact]
	public void TeleportSendsEnemiesToADestinationAndPortalTouchFailsAtTheLimit () {
		Still();
		// PortalTouch mode fails the level at 2 touches. A goal time of 100 s keeps the level from
		// ending by time first.
		ChallengeManager m = Begin(l => { Quiet(l); l.selectedMode = ChallengeManager.LevelMode.PortalTouch; l.portalTouches = 2; l.goalTime = 100f; });
		TeleportScript teleport = null;
		Engine.Build(() => {
			GameObject go = Obj("Teleport", null, null, 0, 100f, 24f);
			Box(go, 16f, 16f, true);
			Add<Animator>(go);
			teleport = Add<TeleportScript>(go, t => { t.destination = new List<GameObject> { Obj("Destination", null, null, 0, 400f, 100f) }; t.teleport = Effects["EnemyTeleport"]; });
		});
		Transform flea = Put<Transform>(Flea, 100f, 24f);
		Engine.RunFrames(1);
		// A flea placed on the teleport is moved at once to the destination's x of 400, and the
		// touch is counted.
		Assert.True(flea.position.x == 400f && flea.position.y > 90f);
		Assert.Equal((1, false), (m.currentPortalTouches, m.isGameFailed));
		Assert.True(State(teleport.transform, "PortalTeleporting"));
		Engine.RunFrames(1);
		// The flea has left the teleport, so the next frame adds no touch. Putting it back makes
		// the second touch, which fails the level.
		Assert.Equal(1, m.currentPortalTouches);
		flea.position = new Vector3(100f, 24f);
		Engine.RunFrames(1);
		Assert.Equal((2, true), (m.currentPortalTouches, m.isGameFailed));
	}

	[Fact]
	public void WaspPortalGrowsAndOpensAnotherPortalWhenDestroyed () {
		Begin(Quiet);
		EnemyLife life = null;
		Engine.Build(() => {
			GameObject go = Prefab("WaspPortal", "Enemy", EnemyLayer, 24, 24);
			go.transform.position = new Vector3(100f, 100f);
			Add<PortalScript>(go);
			life = Add<EnemyLife>(go, l => l.lifePoints = 2f);
		});
		Engine.RunSeconds(6.05f);
		// After about 6 s the portal has grown to scale 1.44 and its life from 2 to 6.
		Assert.Equal(1.44f, life.transform.localScale.x, 3);
		Assert.Equal(6f, life.lifePoints);
		int portals = Live<EnemySpawner>().Length;
		life.takeDamage(6f, 1);
		Engine.RunFrames(2);
		// Destroying it removes the object, so the Unity null check holds, and one more enemy
		// portal is open.
		Assert.True(life == null);
		Assert.Equal(portals + 1, Live<EnemySpawner>().Length);
	}

	[Fact]
	public void SporeLauncherFiresAtThePlayerAndSporesExpireOrBurstOnThePlayer () {
		GameObject spore = Make("Spore", "EnemyAmmo", 6, 6, true, go => {
			Add<Rigidbody2D>(go);
			Add<ScreenShake>(go);
			Add<SporeScript>(go, s => s.timeToLive = new Vector2(0.5f, 1f));
		});
		Begin(Quiet);
		Transform launcher = null;
		Engine.Build(() => launcher = Add<SporeLaunching>(Obj("SporeLauncher", null, null, 0, 100f, 20f), s => s.spore = spore).transform);
		// The first spore must appear within 2.5 s.
		RunUntil(() => Live<SporeScript>().Length == 1, 2.5f);
		Rigidbody2D body = Live<Rigidbody2D>().Single(r => r.name.StartsWith("Spore"));
		Vector2 aim = Player.transform.position - launcher.position;
		Assert.Equal(launcher.position, body.transform.position);
		// The spore starts at the launcher with its velocity aimed at the player.
		Assert.True(body.velocity.magnitude > 0f && Vector2.Distance(body.velocity.normalized, aim.normalized) < 1e-3f);
		Engine.RunSeconds(1f);
		// Within 1 s its 0.5–1 s lifetime has run out.
		Assert.False(body.gameObject.activeSelf);
		SporeScript onPlayer = spore.Spawn(Player.transform.position).GetComponent<SporeScript>();
		Engine.RunFrames(1);
		// A spore spawned on the player bursts within one frame.
		Assert.False(onPlayer.gameObject.activeSelf);
	}

	[Fact]
	public void EnemyProjectilesFlyAndExpireOrExplode () {
		GameObject grenade = Grenade("BeeGrenade", 0f), bullet = Make("MantisBullet", "EnemyAmmo", 4, 4, true, go => Add<MantisBulletScript>(go, b => b.ttl = 0.5f));
		GameObject littleSpore = Make("LittleSpore", "EnemyAmmo", 4, 4, true, go => Add<LittleSpore>(go, s => { s.jumpImpulse = 3f; s.gravity = 9f; s.xAlignmentSpeed = 60f; }));
		Begin(Quiet);
		BeeGrenadeScript still = Put<BeeGrenadeScript>(grenade, 100f, 150f), thrown = Put<BeeGrenadeScript>(grenade, 400f, 150f);
		Vector3 p = Player.transform.position;
		BeeGrenadeScript onPlayer = Put<BeeGrenadeScript>(grenade, p.x, p.y);
		thrown.GetComponent<Rigidbody2D>().velocity = new Vector2(300f, 0f);
		MantisBulletScript shot = Put<MantisBulletScript>(bullet, 100f, 100f);
		shot.setVelocity(2f, 1f);
		LittleSpore arc = Put<LittleSpore>(littleSpore, 100f, 60f);
		Engine.RunSeconds(0.4f);
		// Within 0.4 s the grenade thrown at 300 and the grenade placed on the player are both
		// destroyed, while the still one remains.
		Assert.True(thrown == null && onPlayer == null);
		Assert.True(still.gameObject.activeSelf);
		// The bullet moves 12 units per unit of velocity in 0.4 s: (2, 1) takes it from (100, 100)
		// to (124, 112).
		Assert.Equal(new Vector3(124f, 112f), shot.transform.position);
		// The little spore rises while closing x at 60 per second: 100 + 24.
		Assert.True(arc.transform.position.y > 60f && arc.transform.position.x == 100f + 60f * 0.4f);
		Engine.RunSeconds(0.2f);
		// The bullet's 0.5 s lifetime is over by 0.6 s.
		Assert.False(shot != null && shot.gameObject.activeSelf);
		Engine.RunSeconds(1.5f);
		Assert.False(still != null && still.gameObject.activeSelf);
		// The still grenade's 2 s lifetime ends with an explosion where it stood.
		Assert.Contains(Live<RecycleScript>(), r => r.name.StartsWith("Explosion") && r.transform.position == new Vector3(100f, 150f));
		grenade.CreatePool(1);
		Transform pooled = grenade.Spawn(new Vector3(200f, 150f)).transform;
		Engine.RunSeconds(2.1f);
		// With a pool of one, the grenade recycled after 2.1 s is handed out again by the next
		// Spawn. Its scale then stays the same across the following two frames.
		Assert.Same(pooled, grenade.Spawn(new Vector3(200f, 150f)).transform);
		Engine.RunFrames(1);
		Vector3 size = pooled.localScale;
		Engine.RunFrames(1);
		Assert.Equal(size, pooled.localScale);
	}

	// ---- Building blocks ----

	static ChallengeManager Begin (Action<ChallengeManager> set = null) {
		// A goal of 100 kills keeps kills from ending the level unless set changes it. set runs
		// before StartUp, so its changes to the level and to prefabs are in place when the level
		// loads.
		ChallengeManager level = Level.GetComponent<ChallengeManager>();
		level.goalKills = 100;
		set?.Invoke(level);
		StartUp();
		ChooseLevel();
		StartLevel();
		Engine.RunSeconds(1f);
		// Returns Manager rather than the component edited above.
		return Manager;
	}

	// Portals open but wait long before spawning.
	static void Quiet (ChallengeManager level) {
		// It has the setter's signature, so it can be passed to Begin or called from within
		// another setter.
		Portal.GetComponent<EnemySpawner>().spawnRate = 1000f;
	}

	static void Still () {
		Flea.GetComponent<FleaScript>().runSpeed = 0f;
	}

	static void AddKind (Kind kind, GameObject prefab) {
		// The portal can spawn this prefab only while the level has the kind among its selected
		// enemies.
		Portal.GetComponent<EnemySpawner>().prefabs.Add(new EnemySpawner.EnemyPrefab { enemy = kind, enemyPrefab = prefab });
	}

	/// <summary>
	/// Runs inside Engine.Build. Only the Enemy tag puts the object on the enemy layer; every other
	/// tag gets layer 0. It gets a w×h box collider, and add runs before MakePrefab so its
	/// components become part of the template.
	/// </summary>
	static GameObject Make (string name, string tag, int w, int h, bool trigger, Action<GameObject> add) {
		GameObject go = null;
		Engine.Build(() => {
			go = Prefab(name, tag, tag == "Enemy" ? EnemyLayer : 0, w, h);
			Box(go, w, h, trigger);
			add(go);
			Engine.MakePrefab(go);
		});
		return go;
	}

	/// <summary>
	/// Shared enemy body: a character controller that lands on ground only, an animator and a
	/// screen shake.
	/// </summary>
	static GameObject Body (GameObject go) {
		Add<CharacterController2D>(go, c => c.platformMask = Ground);
		Add<Animator>(go);
		Add<ScreenShake>(go);
		return go;
	}

	static GameObject Enemy (string name, int w, int h, Action<GameObject> add, float life = 3f) {
		return Make(name, "Enemy", w, h, false, go => {
			Body(go);
			add(go);
			// EnemyLife with life points is added only when GetComponent<EnemyLife> finds none
			// after add.
			if (go.GetComponent<EnemyLife>() == null)
				Add<EnemyLife>(go, l => l.lifePoints = life);
		});
	}

	static GameObject Grenade (string name, float impulseX) {
		return Make(name, "EnemyAmmo", 8, 8, true, go => {
			// Grenades ignore gravity and live 2 s. impulseX sets their horizontal push.
			Add<Rigidbody2D>(go, r => r.gravityScale = 0f);
			Add<ScreenShake>(go);
			Add<BeeGrenadeScript>(go, g => { g.timeToLive = 2f; g.impulseX = impulseX; });
		});
	}

	/// <summary>A walker of the given kind; range is how near (x) the player must be for its attack.</summary>
	static GameObject Walker (string kind, float range = 1f, float speed = 60f) {
		// The x range comes from the caller; the vertical reach is fixed at 40.
		Vector2 r = new Vector2(range, 40f);
		// Only the spore bug gets a grenade, named LittleSpore, with an impulse of 100.
		GameObject spore = kind == "LittleSporeBug" ? Grenade("LittleSpore", 100f) : null;
		return Enemy(kind, 16, 12, go => {
			switch (kind) {
			case "Flea": Add<FleaScript>(go, s => { s.runSpeed = speed; s.gravity = G; s.platformMask = Ground; }); break;
			case "Worm": Add<WormScript>(go, s => { s.runSpeed = speed; s.jumpHeight = 1f; s.gravity = G; s.platformMask = Ground; }); break;
			case "RedWorm": Add<RedWormScript>(go, s => { s.runSpeed = speed; s.damping = 1f; s.gravity = G; s.platformMask = Ground; }); break;
			case "Spider": Add<SpiderScript>(go, s => { s.runSpeed = speed; s.rangeDistance = r; s.jumpHeight = 20f; s.gravity = G; }); break;
			case "Scorpion": Add<ScorpionScript>(go, s => { s.runSpeed = speed; s.rangeDistance = r; s.jumpHeight = 10f; s.gravity = G; }); break;
			// The onis runs at four times its walking speed.
			case "Onis": Add<OnisScript>(go, s => { s.moveSpeed = speed; s.runSpeed = 4f * speed; s.rangeDistance = r; s.gravity = G; s.preparingTime = 0.5f; s.attackingTime = 1f; }); break;
			// Any kind not listed above becomes a LittleSporeBug.
			default: Add<LittleSporeBug>(go, s => { s.runSpeed = speed; s.damping = 1f; s.stateInterval = 10f; s.gravity = G; s.platformMask = Ground; s.littleSpore = spore; }); break;
			}
		});
	}

	static T Put<T> (GameObject prefab, float x, float y) where T : Component {
		// Instantiates at (x, y, 0) with no rotation and returns that copy's T, or null if it has
		// none.
		return Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity).GetComponent<T>();
	}

	static T[] Live<T> () where T : Object {
		return Object.FindObjectsOfType<T>();
	}

	static bool State (Transform t, string state) {
		// Reads the state of animator layer 0 only.
		return t.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
	}

	static void Kill (int count) {
		// Each of the first count enemies takes damage equal to all its remaining life. Two frames
		// then let the deaths be processed; the order in which enemies are picked depends on
		// FindObjectsOfType.
		foreach (EnemyLife life in Live<EnemyLife>().Take(count))
			life.takeDamage(life.lifePoints, 1);
		Engine.RunFrames(2);
	}

	static void RunUntil (Func<bool> done, float seconds = 10f) {
		// The condition is checked before every frame, so a condition that already holds runs no
		// frame. The wait fails with "timed out" once the unscaled time reaches seconds, which
		// defaults to 10.
		for (float t = 0f; !done(); t += Time.unscaledDeltaTime) {
			Assert.True(t < seconds, "timed out");
			Engine.RunFrames(1);
		}
	}
}
