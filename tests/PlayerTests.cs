/*
 * Tests the player in the game scene: running and jumping, shield and grace, firing and ammo, the
 * projectile kinds, and weapon capsules. Begin edits the level's ChallengeManager (no enemies, a
 * 600 s goal, no capsule weapons unless its callback adds some) before StartUp and the level
 * start, so every prefab change a test makes comes before Begin. Input is simulated with held
 * keys, an InControl device or the virtual controller. Press, RunUntil, FireOnce and Touch step
 * frames until something happens, and Live, Held, Shown and Dust query the objects that exist
 * afterwards. Positions, speeds and frame counts in the asserts come from the scene layout and the
 * prefab values these tests set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;
using Object = UnityEngine.Object;
using Weapon = ChallengeManager.WeaponType;

/// <summary>The player in the game scene: movement, shield, shooting, projectiles, weapon capsules.</summary>
public class PlayerTests : GameTest {
	/// <summary>
	/// Bit mask with the ground and enemy layers set. It is given to rockets and the laser as the
	/// layers they can hit.
	/// </summary>
	const int Hittable = (1 << GroundLayer) | (1 << EnemyLayer);

	/// <summary>The game scene after Start, the player in sight; no portals, no capsules unless the level asks, time to spare.</summary>
	static PlayerScript Begin (Action<ChallengeManager> level = null) {
		// The manager on the level object. Begin's edits happen before StartUp and the level
		// start, so the level that runs has them: no enemies, 600 s so the clock never ends the
		// test, and an empty weapon selection so no capsule appears unless the callback adds one.
		ChallengeManager m = Level.GetComponent<ChallengeManager>();
		m.maximumEnemies = 0;
		m.goalTime = 600f;
		m.selectedWeapons.Clear();
		if (level != null)
			level(m);
		StartUp();
		ChooseLevel();
		StartLevel();
		Engine.RunSeconds(1f);
		return Player;
	}

	static void Press (KeyCode key) {
		// A press takes two frames: one with the key down and one with it up, so the key reads as
		// released afterwards.
		Engine.SetKey(key, true);
		Engine.RunFrames(1);
		Engine.SetKey(key, false);
		Engine.RunFrames(1);
	}

	/// <summary>Runs frames until done (at most 20 s); returns how many it ran.</summary>
	static int RunUntil (Func<bool> done) {
		// Checks done before every frame, so it returns 0 when the condition already holds. It
		// gives up after 600 frames, 20 s at the 30 fps StartUp sets, and then returns 600.
		int frames = 0;
		for (; frames < 600 && !done(); frames++)
			Engine.RunFrames(1);
		return frames;
	}

	/// <summary>Holds X until the held weapon has fired once more.</summary>
	static void FireOnce () {
		// Waits for ammoUsed to rise instead of a fixed time, so one shot is fired whatever the
		// weapon's cadence. The extra frame after release lets the key read as up.
		int used = Manager.ammoUsed;
		Engine.SetKey(KeyCode.X, true);
		RunUntil(() => Manager.ammoUsed > used);
		Engine.SetKey(KeyCode.X, false);
		Engine.RunFrames(1);
	}

	/// <summary>Something tagged tag (an enemy, its shot) touches the player for a frame.</summary>
	static void Touch (string tag) {
		Vector3 at = Player.transform.position;
		// An 8×8 trigger on the enemy layer at the player's position, alive for one frame and then
		// destroyed, followed by one more frame.
		GameObject hit = Obj("Hit", null, tag, EnemyLayer, at.x, at.y);
		Box(hit, 8f, 8f, true);
		Engine.RunFrames(1);
		Object.Destroy(hit);
		Engine.RunFrames(1);
	}

	/// <summary>A standing enemy: tagged Enemy on the enemy layer, with a solid box and EnemyLife.</summary>
	static EnemyLife Dummy (float x, float y, float life = 3f) {
		// Three life points by default. In these tests one bullet takes one point, so 3 becomes 2.
		GameObject go = Prefab("Dummy", "Enemy", EnemyLayer, 16, 16);
		go.transform.position = new Vector3(x, y);
		Box(go, 16f, 16f, false);
		return Add<EnemyLife>(go, l => l.lifePoints = life);
	}

	static T[] Live<T> () where T : Object { return Object.FindObjectsOfType<T>(); }
	/// <summary>
	/// The last Shoot among the player's children is the weapon currently held.
	/// </summary>
	static Shoot Held { get { return Player.GetComponentsInChildren<Shoot>().Last(); } }
	static string Loc (string key) { return SmartLocalization.LanguageManager.Instance.GetTextValue(key); }
	static Text[] Shown (string text) { return Live<Text>().Where(t => t.text == text).ToArray(); }
	/// <summary>
	/// Counts pooled effect objects by their clone name.
	/// </summary>
	static int Dust (string name) { return Live<RecycleScript>().Count(r => r.name == name + "(Clone)"); }

	// ---- Movement ----

	[Fact]
	public void ArrowsRunAndTurnSpaceJumpsOnceMoreInTheAirAndTheLandingRaisesDust () {
		PlayerScript p = Begin();
		AudioSource sfx = AudioManager.instance._soundSource;
		// The player starts grounded with x scale positive, which faces left. Half a second of the
		// right arrow puts x between 280 and 300, flips the scale negative and plays Lillith_Run.
		// After release and a settling half second, x stays fixed to two decimals.
		Assert.True(p._controller.isGrounded);
		Assert.True(p.transform.localScale.x > 0f);
		Engine.SetKey(KeyCode.RightArrow, true);
		Engine.RunSeconds(0.5f);
		Assert.InRange(p.transform.position.x, 280f, 300f);
		Assert.True(p.transform.localScale.x < 0f);
		Assert.Equal("Lillith_Run", p._animator.currentState);
		Engine.SetKey(KeyCode.RightArrow, false);
		Engine.SetKey(KeyCode.LeftArrow, true);
		Engine.RunSeconds(0.5f);
		Engine.SetKey(KeyCode.LeftArrow, false);
		Assert.True(p.transform.localScale.x > 0f);
		Engine.RunSeconds(0.5f);
		float x = p.transform.position.x;
		Engine.RunSeconds(0.5f);
		Assert.Equal(x, p.transform.position.x, 2);

		// The first jump leaves the ground with JumpDust and the Jump sound. Five frames later a
		// second press adds more than 100 to the upward speed (double jump). A third press adds
		// nothing, and the player lands at y 28 with LandingDust and the Land sound.
		Press(KeyCode.Space);
		Assert.False(p._controller.isGrounded);
		Assert.Equal(1, Dust("JumpDust"));
		Assert.Equal("Jump", sfx.lastOneShot.name);
		Engine.RunFrames(5);
		float rising = p._velocity.y;
		Press(KeyCode.Space);
		Assert.True(p._velocity.y > rising + 100f);
		Assert.Equal(1, Dust("DoubleJumpDust"));
		float second = p._velocity.y;
		Press(KeyCode.Space);
		Assert.True(p._velocity.y < second);
		RunUntil(() => p._controller.isGrounded);
		Engine.RunFrames(1);
		Assert.Equal(28f, p.transform.position.y, 2);
		Assert.Equal(1, Dust("LandingDust"));
		Assert.Equal("Land", sfx.lastOneShot.name);
	}

	[Fact]
	public void PadAndOnScreenControlsRunJumpAndFireLikeTheKeys () {
		PlayerScript p = Begin();
		InputDevice pad = new InputDevice("Pad");
		InputManager.AttachDevice(pad);
		// The pad's right direction runs and turns like the arrow key.
		pad.Direction.Right.SetPressed(true);
		Engine.RunSeconds(0.5f);
		pad.Direction.Right.SetPressed(false);
		Assert.InRange(p.transform.position.x, 280f, 300f);
		Assert.True(p.transform.localScale.x < 0f);
		float x = p.transform.position.x;
		Engine.SetKey(KeyCode.LeftArrow, true);
		Engine.RunSeconds(0.5f);
		Engine.SetKey(KeyCode.LeftArrow, false);
		Assert.True(p.transform.position.x >= x);
		// Action1 jumps. Holding Action3 for one second keeps shooting, fires 3 to 5 shots, and
		// stops on release.
		pad.Action1.SetPressed(true);
		Engine.RunFrames(1);
		pad.Action1.SetPressed(false);
		Engine.RunFrames(2);
		Assert.True(p._velocity.y > 100f);
		Engine.RunSeconds(1f);
		pad.Action3.SetPressed(true);
		Engine.RunSeconds(1f);
		Assert.True(p.keepShooting);
		pad.Action3.SetPressed(false);
		Engine.RunFrames(1);
		Assert.False(p.keepShooting);
		Assert.InRange(Manager.ammoUsed, 3, 5);
		InputManager.DetachDevice(pad);

		// On-screen controls give the same results: left for half a second moves x more than 40 to
		// the left and faces left, SetJump jumps, and SetShoot fires 3 to 5 shots in a second.
		VirtualControllerManager controls = Add<VirtualControllerManager>(Obj("Controllers"));
		Engine.RunFrames(1);
		x = p.transform.position.x;
		controls.SetMoveLeft(true);
		Engine.RunSeconds(0.5f);
		controls.SetMoveLeft(false);
		Assert.True(p.transform.position.x < x - 40f);
		Assert.True(p.transform.localScale.x > 0f);
		controls.SetJump();
		Engine.RunFrames(2);
		Assert.True(p._velocity.y > 100f);
		int used = Manager.ammoUsed;
		controls.SetShoot(true);
		Engine.RunSeconds(1f);
		Assert.True(p.keepShooting);
		controls.SetShoot(false);
		Assert.False(p.keepShooting);
		Assert.InRange(Manager.ammoUsed - used, 3, 5);
	}

	[Fact]
	public void MoonwalkKeepsTheFacingWhileFiringAndWithoutItTheRunnerTurns () {
		// With moonwalk 1, firing while running right keeps the left facing and every bullet moves
		// left; with 0 the runner turns right. Once X is released, the player faces right in both
		// cases.
		foreach (int moonwalk in new[] { 1, 0 }) {
			Restart();
			Settings.setMoonwalkPref(moonwalk);
			PlayerScript p = Begin();
			Engine.SetKey(KeyCode.X, true);
			Engine.RunFrames(2);
			Engine.SetKey(KeyCode.RightArrow, true);
			Engine.RunSeconds(0.5f);
			Assert.True(p.transform.position.x > 270f);
			Assert.Equal(moonwalk == 1, p.transform.localScale.x > 0f);
			Assert.True(Live<bulletScript>().All(b => b.GetComponent<Rigidbody2D>().velocity.x < 0f) == (moonwalk == 1));
			Engine.SetKey(KeyCode.X, false);
			Engine.RunFrames(2);
			Assert.True(p.transform.localScale.x < 0f);
			Engine.SetKey(KeyCode.RightArrow, false);
		}
	}

	// ---- Shield ----

	[Fact]
	public void AHitDropsTheShieldForABlinkingGraceOrbsRefillItAndPointsDrainWhileItIsDown () {
		PlayerScript p = Begin();
		// Four seconds in, the shield is full at 100 and the HUD shows "100%" with three digits.
		Engine.RunSeconds(4f);
		Assert.Equal(100f, p.currentShieldPoints);
		Assert.True(p.shield.activeSelf);
		Assert.Equal("100%", Hud.shieldText.text);

		// A touch takes the whole shield and shows one ShieldDown warning, and the player
		// survives. The sprite blinks within four frames.
		Touch("Enemy");
		Assert.True(p.gameObject.activeSelf);
		Assert.False(p.shield.activeSelf);
		Assert.Equal(0f, p.currentShieldPoints);
		Assert.Equal("000%", Hud.shieldText.text);
		Assert.Single(Shown(Loc("GameWarning.ShieldDown")));
		bool blinked = false;
		for (int i = 0; i < 4; i++) {
			Engine.RunFrames(1);
			blinked |= !p.spriteRenderer.enabled;
		}
		Assert.True(blinked);
		// During the grace period a shot does not kill, and orbs are picked up but add no points.
		Touch("EnemyAmmo");
		Assert.True(p.gameObject.activeSelf);
		BloodPool blood = Find<BloodPool>();
		blood.GenerateOrbs(p.transform, 1, 3);
		Engine.RunFrames(2);
		Assert.Empty(Live<OrbScript>());
		Assert.Equal(0f, p.currentShieldPoints);

		// Once the grace period ends, an orb burst adds 30 and shows "+30". Six seconds with the
		// shield down drain 30 to between 27 and 28.
		Engine.RunSeconds(1f);
		Assert.True(p.spriteRenderer.enabled);
		blood.GenerateOrbs(p.transform, 1, 3);
		Engine.RunFrames(2);
		Assert.Empty(Live<OrbScript>());
		Assert.Equal(30f, p.currentShieldPoints);
		Assert.Equal("030%", Hud.shieldText.text);
		Assert.Single(Shown("+30"));
		Engine.RunSeconds(6f);
		Assert.InRange(p.currentShieldPoints, 27f, 28f);
		Assert.Equal(p.currentShieldPoints.ToString("000") + "%", Hud.shieldText.text);

		// Three more bursts would give more than 100 (about 27 + 90), but points stop at 100, the
		// shield returns, and it no longer drains.
		for (int i = 0; i < 3; i++) {
			blood.GenerateOrbs(p.transform, 1, 3);
			Engine.RunFrames(2);
		}
		Assert.Equal(100f, p.currentShieldPoints);
		Assert.True(p.shield.activeSelf);
		Engine.RunSeconds(4f);
		Assert.Equal(100f, p.currentShieldPoints);
	}

	[Fact]
	public void AHitWithoutShieldOrGraceKillsThePlayerAndFailsTheLevelAndRRaisesTheShield () {
		// The first touch drops the shield. After the 1.1 s grace, R raises it again with a
		// ShieldUp warning.
		PlayerScript p = Begin();
		Touch("Enemy");
		Engine.RunSeconds(1.1f);
		Press(KeyCode.R);
		Assert.True(p.shield.activeSelf);
		Assert.Single(Shown(Loc("GameWarning.ShieldUp")));
		// A shot then takes the shield again but does not fail the level.
		Touch("EnemyAmmo");
		Assert.True(p.gameObject.activeSelf);
		Assert.False(p.shield.activeSelf);
		Assert.False(Manager.isGameFailed);
		Engine.RunSeconds(1.1f);
		// A touch with no shield and no grace kills the player: the object is deactivated, 8 death
		// particles appear and the level fails with result played. Two seconds later the game is
		// done and EndText shows the failed mission text.
		Touch("Enemy");
		Assert.False(p.gameObject.activeSelf);
		Assert.Equal(8, Live<ParticleDeathScript>().Length);
		Assert.True(Manager.isGameFailed);
		Assert.Equal(ChallengeManager.ChallengeResult.played, Manager.result);
		Engine.RunSeconds(2f);
		Assert.True(Manager.isGameDone);
		Assert.Equal(Loc("InGame.MissionFailed"), GameObject.Find("EndText").GetComponent<Text>().text);
	}

	// ---- Shooting ----

	[Fact]
	public void XFiresAtTheCadenceWhileAmmoLastsCountsDownOnTheHudWarnsOnceAtTwentyPercentAndAnEmptyWeaponFallsBack () {
		GameObject pistol = null;
		// A pistol with 10 rounds. The loop runs while the pistol is held and records the smallest
		// frame gap between rounds, checks the "D4" ammo text each frame and counts each new
		// LowAmmo text. IntersectWith drops texts that have disappeared, so a warning shown again
		// would count again.
		Engine.Build(() => pistol = Weapon("Pistol", 250f, 10, "Weapon.Handgun"));
		Begin(m => { m.starterWeapon = pistol; m.starterAmmo = 10; });
		Assert.Equal("0010", Hud.ammoText.text);
		string low = Loc("GameWarning.LowAmmo");
		HashSet<Text> shown = new HashSet<Text>();
		int used = 0, last = -100, gap = 100, warnings = 0, warnedAt = -1;
		Engine.SetKey(KeyCode.X, true);
		for (int f = 0; f < 200 && Held.name == "Pistol(Clone)"; f++) {
			WeaponOptions ammo = Held.weaponOptions;
			Engine.RunFrames(1);
			if (Manager.ammoUsed > used) {
				used = Manager.ammoUsed;
				gap = Math.Min(gap, f - last);
				last = f;
			}
			if (Held.name == "Pistol(Clone)")
				Assert.Equal(ammo.currentAmmo.ToString("D4"), Hud.ammoText.text);
			foreach (Text t in Shown(low).Where(t => shown.Add(t))) {
				warnings++;
				warnedAt = ammo.currentAmmo;
			}
			shown.IntersectWith(Shown(low));
		}
		Engine.SetKey(KeyCode.X, false);
		// Expected: 10 rounds at least 8 frames apart, exactly one warning at 2 rounds left (20%
		// of 10), then a switch back to the handgun with 60 rounds.
		Assert.Equal(10, used);
		Assert.Equal(8, gap);
		Assert.Equal(1, warnings);
		Assert.Equal(2, warnedAt);
		Assert.Equal("Handgun(Clone)", Held.name);
		Assert.Equal("0060", Hud.ammoText.text);
		Engine.RunFrames(1);
		// The empty pistol is thrown out unparented and destroyed within a second.
		WeaponThrow thrown = Live<WeaponThrow>().Single();
		Assert.Equal("Pistol(Clone)", thrown.name);
		Assert.Null(thrown.transform.parent);
		Engine.RunSeconds(1f);
		Assert.False(thrown);
	}

	[Fact]
	public void EachShotPushesThePlayerBackAndThrowsACasingBehindHim () {
		GameObject casing = null;
		Engine.Build(() => {
			// A pooled casing prefab set as the handgun's casing, so every handgun shot drops one.
			casing = Prefab("Casing", null, 0, 2, 1);
			Add<RecycleScript>(casing);
			Add<WeaponCasingThrow>(casing);
			Engine.MakePrefab(casing);
		});
		Handgun.GetComponent<Shoot>().casing = casing;
		PlayerScript p = Begin();
		// Facing left (x scale +1) the shots go left and the push and the casing go right; then facing right.
		foreach (int back in new[] { 1, -1 }) {
			if (back < 0) {
				Press(KeyCode.RightArrow);
				Engine.RunSeconds(0.5f);
			}
			float x = p.transform.position.x;
			FireOnce();
			WeaponCasingThrow shell = Live<WeaponCasingThrow>().Single();
			float sx = shell.transform.position.x;
			Engine.RunSeconds(0.3f);
			// back gives the direction of the push: 1 while facing left and -1 after turning
			// right. Within 0.3 s the player moves more than 0.1 that way and the casing more than
			// 4. The casing is gone a second later.
			Assert.True((p.transform.position.x - x) * back > 0.1f);
			Assert.True((shell.transform.position.x - sx) * back > 4f);
			Engine.RunSeconds(1f);
			Assert.Empty(Live<WeaponCasingThrow>());
		}
	}

	[Fact]
	public void InAmmoLimitTheEmptyWeaponStaysAndTheLevelFailsOnlyOnceItsShotsInFlightAreGone () {
		// Slow, long-lived bullets. In AmmoLimit mode with 2 rounds, the handgun stays held at
		// "0000" and the level is not failed while both bullets are in flight; it fails only once
		// none are left, with result played.
		bulletScript slow = Bullet.GetComponent<bulletScript>();
		slow.speed = 60f;
		slow.timeToLive = 10f;
		Begin(m => { m.selectedMode = ChallengeManager.LevelMode.AmmoLimit; m.starterAmmo = 2; });
		Engine.SetKey(KeyCode.X, true);
		Engine.RunSeconds(1f);
		Engine.SetKey(KeyCode.X, false);
		Assert.Equal(2, Manager.ammoUsed);
		Assert.Equal("Handgun(Clone)", Held.name);
		Assert.Equal("0000", Hud.ammoText.text);
		Engine.RunSeconds(2f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("PlayerAmmo").Length);
		Assert.False(Manager.isGameFailed);
		Engine.RunSeconds(2f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("PlayerAmmo"));
		Assert.True(Manager.isGameFailed);
		Assert.Equal(ChallengeManager.ChallengeResult.played, Manager.result);
	}

	// ---- Projectiles ----

	static GameObject Projectile (string name, bool trigger = true) {
		// Projectile prefab tagged PlayerAmmo with a 4×4 box, a trigger unless told otherwise.
		GameObject go = Prefab(name, "PlayerAmmo", 0, 4, 4);
		Box(go, 4f, 4f, trigger);
		return go;
	}

	/// <summary>Makes the projectile prefabs and a gun for each (Weapon with the projectile as its bullet), added to Lillith's weaponList from entry 2 on.</summary>
	static GameObject[] Arm (params GameObject[] projectiles) {
		// Each gun is named after its projectile plus "Gun" and fires it. The guns are appended to
		// Lillith's weaponList in order, so Alpha2 picks the first, Alpha3 the second, and so on.
		GameObject[] guns = projectiles.Select(b => {
			GameObject gun = Weapon(Engine.MakePrefab(b).name + "Gun", 250f, 50, "Weapon.Handgun");
			gun.GetComponent<Shoot>().bullet = b;
			return gun;
		}).ToArray();
		Characters[CharSelectionScript.Lillith].GetComponent<WeaponHandler>().weaponList.AddRange(guns);
		return guns;
	}

	[Fact]
	public void BulletsWoundAnEnemyUntilItDiesAndStopAtTheWall () {
		Begin();
		// near stands in the firing line and above does not. One shot takes near from 3 to 2, two
		// more kill it for one kill, and above keeps all 3 points.
		EnemyLife enemy = Dummy(150f, 28f), above = Dummy(150f, 70f);
		FireOnce();
		Engine.RunFrames(8);
		Assert.Equal(2f, enemy.lifePoints);
		FireOnce();
		FireOnce();
		Engine.RunFrames(8);
		Assert.False(enemy);
		Assert.Equal(1, Manager.totalKills);
		Assert.Equal(3f, above.lifePoints);
		// A shot that hits no enemy flies until it stops, leaving its Impact effect within 16 of x
		// 0.
		FireOnce();
		RunUntil(() => GameObject.FindGameObjectsWithTag("PlayerAmmo").Length == 0);
		Assert.InRange(Live<RecycleScript>().Single(r => r.name == "Impact(Clone)").transform.position.x, -16f, 16f);
	}

	[Fact]
	public void FlamesBurnThroughEnemiesGrenadesAndRocketsExplodeOnThemAndWhatIsLeftGoesAtTheEnd () {
		Engine.Build(() => {
			// Flame, grenade and rocket. The grenade gun's pool holds one grenade, and the later
			// throw is asserted to leave with the same velocity as the first.
			GameObject flame = Projectile("Flame"), grenade = Projectile("Grenade", false), rocket = Projectile("Rocket");
			Add<flameScript>(flame, f => { f.speed = 200f; f.damage = 1f; f.platformMask = 1 << GroundLayer; });
			Add<Rigidbody2D>(grenade, r => r.gravityScale = 50f);
			Add<ScreenShake>(grenade);
			Add<grenadeScript>(grenade, g => { g.timeToLive = 2f; g.impulseX = 150f; g.impulseY = 200f; });
			Add<Rigidbody2D>(rocket, r => r.gravityScale = 0f);
			Add<ScreenShake>(rocket);
			Add<RocketScript>(rocket, r => { r.timeToLive = 3f; r.speed = 300f; r.defaultMask = Hittable; r.maxImpactDistance = 8; });
			Arm(flame, grenade, rocket)[1].GetComponent<Shoot>().poolSize = 1;
		});
		// The example's explosions are art only; here the killing one (explosionEffects, not the NoKill blast) burns what it covers.
		Box(Effects["Explosion"], 24f, 24f, true);
		Add<flameScript>(Effects["Explosion"], f => f.damage = 3f);
		// goalKills 2 ends the level once both dummies die. The flame passes through both, taking
		// one point from each, and stops with x between 0 and 2.
		Begin(m => m.goalKills = 2);
		EnemyLife near = Dummy(150f, 28f), far = Dummy(100f, 28f);
		Press(KeyCode.Alpha2);
		FireOnce();
		Engine.RunSeconds(1.5f);
		Assert.Equal(2f, near.lifePoints);
		Assert.Equal(2f, far.lifePoints);
		flameScript flame = Live<flameScript>().Single();
		Assert.InRange(flame.transform.position.x, 0f, 2f);

		// The grenade kills far with its 3-damage explosion and leaves near at 2. No grenade is
		// left after one second.
		Press(KeyCode.Alpha3);
		FireOnce();
		Vector2 thrown = Live<grenadeScript>().Single().GetComponent<Rigidbody2D>().velocity;
		Engine.RunSeconds(1f);
		Assert.False(far);
		Assert.Equal(2f, near.lifePoints);
		Assert.Empty(Live<grenadeScript>());
		Engine.RunSeconds(0.6f);
		FireOnce();
		Assert.Equal(thrown, Live<grenadeScript>().Single().GetComponent<Rigidbody2D>().velocity);

		// The rocket kills near, making 2 kills. The flame is still active until the level ends
		// 1.5 s later, and then it is gone.
		Press(KeyCode.Alpha4);
		FireOnce();
		Engine.RunSeconds(0.5f);
		Assert.False(near);
		Assert.Empty(Live<RocketScript>());
		Assert.Equal(2, Manager.totalKills);
		Assert.True(flame.isActiveAndEnabled);
		Engine.RunSeconds(1.5f);
		Assert.True(Manager.isGameDone);
		Assert.Empty(Live<flameScript>());
	}

	[Fact]
	public void TheLaserHitsEveryEnemyOnItsRayAndNoneBesideIt () {
		GameObject[] gun = null;
		// A laser that lives 1 s and deals 1 damage. One shot takes a point from near and far,
		// which stand on its line, and none from beside, which stands 52 units above far. No
		// LaserScript is left once the shot is counted, and more than 15 Lightning effects remain.
		Engine.Build(() => {
			GameObject laser = Prefab("Laser", "PlayerAmmo");
			Add<LaserScript>(laser, l => { l.timeToLive = 1f; l.damage = 1f; l.defaultMask = Hittable; l.lightningEffect = Effect("Lightning"); l.impactPointEffect = Effect("LaserImpact"); });
			gun = Arm(laser);
		});
		Begin(m => m.starterWeapon = gun[0]);
		EnemyLife near = Dummy(150f, 28f), far = Dummy(100f, 28f), beside = Dummy(100f, 80f);
		FireOnce();
		Assert.Equal(2f, near.lifePoints);
		Assert.Equal(2f, far.lifePoints);
		Assert.Equal(3f, beside.lifePoints);
		Assert.Empty(Live<LaserScript>());
		Assert.Equal(new Vector3(-8f, 160f), Live<RecycleScript>().Single(r => r.name == "LaserImpact(Clone)").transform.position);
		Assert.True(Live<RecycleScript>().Count(r => r.name == "Lightning(Clone)") > 15);
	}

	// ---- Weapon capsules ----

	static void QuickCapsules () {
		// Shortens the capsule cycle: the first capsule after 1 s, one per second after that, each
		// living 2 s.
		WeaponSpawner spawner = WeaponSpawnerPrefab.GetComponent<WeaponSpawner>();
		spawner.initialWaitTime = 1f;
		spawner.spawnRate = 1f;
		Capsule.GetComponent<WeaponPickup>().timeToLive = 2f;
	}

	static WeaponPickup NextCapsule () {
		// Waits for a capsule to appear, and Single requires that only one exists.
		RunUntil(() => Live<WeaponPickup>().Length > 0);
		return Live<WeaponPickup>().Single();
	}

	[Fact]
	public void TheSpawnerDropsOneCapsuleAtItsPointTouchingItArmsTheWeaponAndDigitKeysSwitchBack () {
		// With the machine gun selected, the capsule appears at tile 15 and within 6 of tile 4's
		// height, and bobs by 0.5 to 0.61 over 60 frames. It stays the only capsule for the next 4
		// s.
		PlayerScript p = Begin(m => m.selectedWeapons.Add(Weapon.Machinegun));
		WeaponPickup capsule = NextCapsule();
		Assert.Equal(Machinegun, capsule.weaponPrefab);
		Assert.Equal(15 * TileSize, capsule.transform.position.x);
		Assert.InRange(capsule.transform.position.y, 4 * TileSize - 6f, 4 * TileSize + 6f);
		Assert.True(Manager.isWeaponWaitingPickup);
		var heights = new List<float>();
		for (int f = 0; f < 60; f++, Engine.RunFrames(1))
			heights.Add(capsule.transform.position.y);
		Assert.InRange(heights.Max() - heights.Min(), 0.5f, 0.61f);
		Engine.RunSeconds(4f);
		Assert.Single(Live<WeaponPickup>());
		// A jump reaches the capsule. Picking it up arms the machine gun with 120 rounds, shows
		// its name and throws the handgun.
		Press(KeyCode.Space);
		Engine.RunSeconds(0.6f);
		Assert.False(capsule);
		Assert.False(Manager.isWeaponWaitingPickup);
		Assert.Equal("Machinegun(Clone)", Held.name);
		Assert.Equal("0120", Hud.ammoText.text);
		Assert.Single(Shown(Loc("Weapon.Machinegun")));
		Assert.Equal("Handgun(Clone)", Live<WeaponThrow>().Single().name);

		// Alpha0 selects the handgun (60 rounds) and Alpha1 the machine gun again. A second later
		// the thrown weapon is gone and the player has one child left.
		Press(KeyCode.Alpha0);
		Assert.Equal("Handgun(Clone)", Held.name);
		Assert.Equal("0060", Hud.ammoText.text);
		Press(KeyCode.Alpha1);
		Assert.Equal("Machinegun(Clone)", Held.name);
		Engine.RunSeconds(1f);
		Assert.Empty(Live<WeaponThrow>());
		Assert.Equal(1, p.transform.childCount);

		// The weapon-name text is placed at the player's screen x, to within 1.
		p.GetComponent<WeaponHandler>().ChangeWeapon(Object.Instantiate(Handgun));
		Assert.Equal(Camera.main.WorldToScreenPoint(p.transform.position).x, Shown(Loc("Weapon.Handgun")).Single().transform.position.x, 1);
	}

	[Fact]
	public void AnUntouchedCapsuleExpiresAndNoCapsuleOffersTheWeaponLastArmed () {
		QuickCapsules();
		// Both weapons can be offered, and the capsule never offers the weapon already held. In
		// even rounds the capsule expires after 55 to 62 frames, 2 s at 30 fps; round 0 is not
		// timed. In odd rounds it is picked up and arms the offered weapon.
		WeaponSpawnerPrefab.GetComponent<WeaponSpawner>().prefabs.Add(new WeaponSpawner.WeaponPrefab { weapon = Weapon.Handgun, weaponPrefab = Handgun });
		Begin(m => { m.selectedWeapons.Add(Weapon.Handgun); m.selectedWeapons.Add(Weapon.Machinegun); });
		for (int round = 0; round < 5; round++) {
			WeaponPickup capsule = NextCapsule();
			string offered = capsule.weaponPrefab.name + "(Clone)";
			Assert.NotEqual(Held.name, offered);
			if (round % 2 == 0) {
				int frames = RunUntil(() => !capsule);
				Assert.True(round == 0 || frames >= 55 && frames <= 62);
				Assert.False(Manager.isWeaponWaitingPickup);
			} else {
				Press(KeyCode.Space);
				Engine.RunSeconds(0.6f);
				Assert.Equal(offered, Held.name);
			}
		}

		// With only the handgun left in the selection, the reloaded level's first capsule offers
		// the handgun.
		Level.GetComponent<ChallengeManager>().selectedWeapons.Remove(Weapon.Machinegun);
		Engine.LoadScene(Scenes.GameScene);
		StartLevel();
		Assert.Equal(Handgun, NextCapsule().weaponPrefab);
	}

	[Fact]
	public void InEndlessTheCapsulesOfferOnlyUnlockedWeapons () {
		// In Endless mode the machine gun is selected but not unlocked, and the shotgun is
		// unlocked through its achievement key. Every capsule offers the shotgun, even while the
		// shotgun is already held in the second round.
		QuickCapsules();
		GameObject shotgun = null;
		Engine.Build(() => shotgun = Weapon("Shotgun", 500f, 20, "Weapon.Shotgun"));
		WeaponSpawnerPrefab.GetComponent<WeaponSpawner>().prefabs.Add(new WeaponSpawner.WeaponPrefab { weapon = Weapon.Shotgun, weaponPrefab = shotgun });
		PlayerPrefs.SetInt(Achievements.shotgun, 1);
		Begin(m => { m.selectedMode = ChallengeManager.LevelMode.Endless; m.selectedWeapons.Add(Weapon.Machinegun); });
		for (int round = 0; round < 2; round++) {
			Assert.Equal(shotgun, NextCapsule().weaponPrefab);
			Press(KeyCode.Space);
			Engine.RunSeconds(0.6f);
			Assert.Equal("Shotgun(Clone)", Held.name);
		}
	}
}
