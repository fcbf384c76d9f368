/*
 * Drives the example game's effects through the simulated engine and checks what they visibly do,
 * frame by frame: the ending cinematic, screen shake, typed text, pooled explosions, blood, orbs
 * and dust, player particles, stars, image flips, text colours and outlines. Each test either
 * starts the game and picks a level, registers its own scene, or builds a few objects inside
 * Engine.Build. It then advances time only through RunFrames or RunSeconds and reads positions,
 * colours, textures and texts. Live gathers spawned copies by their clone name, so templates never
 * enter the counts.
 */
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

/// <summary>The ending cinematic and the effects, in the example's scenes or a few objects built from its blocks.</summary>
public class EffectTests : GameTest {
	/// <summary>
	/// Matches the "(Clone)" suffix that Unity's Instantiate appends, so the prefab itself is left
	/// out. FindObjectsOfType skips inactive objects, so a pooled copy that has been deactivated no
	/// longer counts and an emptied pool gives an empty array.
	/// </summary>
	static GameObject[] Live (string name) {
		return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();
	}

	/// <summary>
	/// Builds the ending scene from scratch: a following main camera, a black fade sprite, an
	/// AutoText label that starts empty and waits 1 s, hidden credits, six cinematic characters,
	/// and a manager wired to all of them.
	/// </summary>
	static void BuildEnding () {
		Add<CameraFollow>(Add<Camera>(Obj("Main Camera", null, "MainCamera")).gameObject);
		Add<SpriteRenderer>(Obj("Fade", null, "FadeElement"), r => r.color = Color.black);
		AutoText text = Add<AutoText>(Label("EndingText", UI("Canvas")).gameObject, a => { a.textToType = string.Empty; a.delayTime = 1f; });
		GameObject credits = Obj("Credits");
		credits.SetActive(false);
		// Character i starts at x = -100 - 20i and walks to 100 + 20i, so the Colonel goes from
		// -100 to 100 and the Scientist (i = 5) goes from -200 to 200.
		CinematicCharacter[] cast = new[] { "Colonel", "Lillith", "Alien", "Commando", "Android", "Scientist" }
			.Select((n, i) => Add<CinematicCharacter>(Obj(n, null, null, 0, -100f - 20f * i), c => c.MoveToPosition = 100f + 20f * i)).ToArray();
		GameObject manager = Obj("EndingManager");
		// The shake moves the camera along x only, which is why the test tracks the camera's
		// largest absolute x.
		Add<ScreenShake>(manager, s => { s.intensity = 3f; s.degradation = 0.9f; s.direction = Vector2.right; });
		Add<EndingManagerScript>(manager, e => {
			e.text = text;
			// These keys are Ending.0 to Ending.7; the test resolves the same keys through
			// LanguageManager to know which texts to expect and in what order.
			e.texts = Enumerable.Range(0, 8).Select(i => "Ending." + i).ToList();
			e.colonel = cast[0]; e.lillith = cast[1]; e.alien = cast[2]; e.commando = cast[3]; e.android = cast[4]; e.scientist = cast[5];
			e.shakeSound = Clip("Quake");
			e.music = Clip("Credits");
			e.creditsHolder = credits;
		});
	}

	[Fact]
	public void TheEndingTypesItsTextsInOrderAndEndsOnTheCredits () {
		StartUp();
		Engine.RegisterScene(Scenes.EndingScene, BuildEnding);
		Engine.LoadScene(Scenes.EndingScene);
		Text text = GameObject.Find("EndingText").GetComponent<Text>();
		Transform camera = Camera.main.transform, scientist = GameObject.Find("Scientist").transform;
		GameObject credits = Find<EndingManagerScript>().creditsHolder;
		string[] texts = Enumerable.Range(0, 8).Select(i => LanguageManager.Instance.GetTextValue("Ending." + i)).ToArray();
		var shown = new List<string>();
		var black = new List<bool>();
		var walked = new List<bool>();
		float shake = 0f;
		// Runs at most 3000 frames and stops once the credits appear. Each ending text is recorded
		// once, when it first shows, together with two flags taken at that moment: whether the
		// background was black, and whether the Scientist had moved off its start at x -200.
		for (int f = 0; f < 3000 && !credits.activeSelf; f++) {
			Engine.RunFrames(1);
			shake = Mathf.Max(shake, Mathf.Abs(camera.position.x));
			if (texts.Contains(text.text) && !shown.Contains(text.text)) {
				shown.Add(text.text);
				black.Add(Camera.main.backgroundColor == Color.black);
				walked.Add(scientist.position.x > -200f);
				// The Android has index 4, so it starts at -180 and walks to 100 + 20·4 = 180; it
				// must already be there when the third text shows.
				if (shown.Count == 3)
					Assert.Equal(180f, GameObject.Find("Android").transform.position.x);
			}
		}
		Assert.Equal(texts, shown);
		// One flag per text, in order: the background is black from the fourth text on, and the
		// characters walk from the fifth on.
		Assert.Equal(new[] { false, false, false, true, true, true, true, true }, black);
		Assert.Equal(new[] { false, false, false, false, true, true, true, true }, walked);
		Assert.True(shake > 0f);
		Assert.True(credits.activeSelf);
		// After the credits appear, the camera has been lifted to y 490 or more and no longer
		// follows, the text is cleared, the fade is fully transparent, every character stands at x
		// 640, and the credits music is playing.
		Assert.True(camera.position.y >= 490f);
		Assert.False(camera.GetComponent<CameraFollow>().enabled);
		Assert.Equal(string.Empty, text.text);
		Assert.True(GameObject.Find("Fade").GetComponent<SpriteRenderer>().color.a <= 0f);
		Assert.All(Object.FindObjectsOfType<CinematicCharacter>(), c => Assert.Equal(640f, c.transform.position.x));
		Assert.Equal("Credits", AudioManager.instance._musicSource.clip.name);
		Assert.True(AudioManager.instance._musicSource.isPlaying);
	}

	[Fact]
	public void ScreenShakeMovesTheCameraOnlyWithTheSettingOn () {
		// Runs once with the preference on (1) and once with it off (0), restarting between runs
		// so each run starts a new game with the preference set before StartUp.
		foreach (int setting in new[] { 1, 0 }) {
			Restart();
			Settings.setScreenshakePref(setting);
			StartUp();
			ChooseLevel();
			StartLevel();
			Engine.RunSeconds(1.5f);
			Vector3 place = Camera.main.transform.position;
			float shake = 0f;
			// X is held for one frame only, so a single press triggers the shake. The largest
			// horizontal offset must be exactly 2 with the setting on and 0 with it off, and after
			// 60 frames the camera must be back where it started.
			Engine.SetKey(KeyCode.X, true);
			for (int f = 0; f < 60; f++) {
				Engine.RunFrames(1);
				Engine.SetKey(KeyCode.X, false);
				shake = Mathf.Max(shake, Mathf.Abs(Camera.main.transform.position.x - place.x));
			}
			Assert.Equal(setting == 1 ? 2f : 0f, shake);
			Assert.Equal(place, Camera.main.transform.position);
		}
	}

	[Fact]
	public void AutoTextTypesLetterByLetterWithItsSoundAndANewTextReplacesTheOld () {
		StartUp();
		Find<MMPlayButton>().goToGameScene();
		Engine.RunSeconds(2f);
		AutoText auto = Find<AutoText>();
		auto.typingSound = Clip("Key");
		Text text = auto.GetComponent<Text>();
		string full = LanguageManager.Instance.GetTextValue("Sector.Locked.Description");
		auto.AssignTextAndStartTyping(full);
		// For 40 frames the label must hold a prefix of the full text that is never yet complete,
		// which shows the typing goes letter by letter.
		for (int f = 0, length = 0; f < 40; length = text.text.Length, f++) {
			Assert.StartsWith(text.text, full);
			Assert.True(text.text.Length >= length && text.text.Length < full.Length);
			Engine.RunFrames(1);
		}
		Engine.RunFrames(10);
		Assert.Equal(full, text.text);
		// The typing sound plays once per letter, so the number of one-shots equals the number of
		// characters.
		Assert.Equal(full.Length, AudioManager.instance._soundSource.oneShotCount);
		// The full text is restarted, and after five frames "Hello" is assigned; the unfinished
		// text must be dropped, leaving only "Hello" 1.1 s later.
		auto.AssignTextAndStartTyping(full);
		Engine.RunFrames(5);
		auto.AssignTextAndStartTyping("Hello");
		Engine.RunSeconds(1.1f);
		Assert.Equal("Hello", text.text);
	}

	[Fact]
	public void PoolsSpawnBloodOrbsExplosionsAndDust () {
		StartUp();
		ChooseLevel();
		Vector3 at = new Vector3(100f, 50f, 0f);
		Transform spot = Obj("Spot", null, null, 0, at.x, at.y).transform;
		BloodPool blood = Find<BloodPool>();
		// One blood burst emits 30 particles. An orb spawned with life value 3 appears exactly at
		// the spot.
		blood.GenerateParticles(spot, 1);
		Assert.Equal(30, blood.bloodPS.particleCount);
		blood.GenerateOrbs(spot, 1, 3);
		OrbScript orb = Live("Orb").Single().GetComponent<OrbScript>();
		Assert.Equal(at, orb.transform.position);
		Assert.Equal(3, orb.lifeValue);

		ExplosionPooler pool = FindTagged<ExplosionPooler>("ExplosionPool");
		pool.GenerateExplosion(at);
		Assert.Equal(at, Live("Explosion").Single().transform.position);
		// Besides the explosion itself, two blasts must land within 25 units of its centre on each
		// axis.
		Assert.Equal(2, Live("Blast").Count(b => Mathf.Abs(b.transform.position.x - at.x) <= 25f && Mathf.Abs(b.transform.position.y - at.y) <= 25f));
		pool.GenerateBulletImpact(at);
		Assert.Single(Live("Impact"));
		Engine.RunSeconds(1f);
		// One second later the explosion, the blasts and the impact have all been returned, while
		// the orb has risen no more than 0.2 above where it spawned.
		Assert.Empty(Live("Explosion").Concat(Live("Blast")).Concat(Live("Impact")));
		Assert.InRange(orb.transform.position.y, at.y, at.y + 0.2f);
		for (int i = 0; i < 10; i++)
			pool.GenerateBulletImpact(at);
		Engine.RunSeconds(1f);
		Assert.Empty(Live("Impact"));
		pool.GenerateRepeatExplosion(at);
		var seen = new Dictionary<GameObject, Vector3>();
		int bursts = 0, late = 0;
		// Pooled copies are reused at new spots, so a burst is counted whenever an explosion copy
		// is new or has moved since it was last seen. Over 14 s of frames the count must fall
		// between 7 and 22, with none after 12 s.
		for (float t = 0f; t < 14f; t += Time.deltaTime) {
			foreach (GameObject e in Live("Explosion").Where(e => !seen.TryGetValue(e, out Vector3 p) || p != e.transform.position)) {
				seen[e] = e.transform.position;
				bursts++;
				late += t > 12f ? 1 : 0;
			}
			Engine.RunFrames(1);
		}
		Assert.InRange(bursts, 7, 22);
		Assert.Equal(0, late);
		Assert.False(orb.gameObject.activeSelf);

		PlayerDust dust = FindTagged<PlayerDust>("PlayerDust");
		dust.GenerateLandJump(at);
		dust.GenerateDoubleJump(at);
		dust.GenerateLandingDust(at);
		dust.GenerateTeleportDust(at);
		foreach (string name in new[] { "JumpDust", "DoubleJumpDust", "LandingDust", "TeleportDust" })
			Assert.Equal(at, Live(name).Single().transform.position);
	}

	[Fact]
	public void PlayerBurstsSpiralsHisWeaponImageAndTheScrollingBackground () {
		// The handgun is set on this character before StartUp so the level starts with it, and the
		// ammo image must then show the handgun's sprite.
		Characters[CharSelectionScript.Lillith].GetComponent<WeaponHandler>().activeWeapon = Handgun;
		StartUp();
		ChooseLevel();
		PlayerScript player = Player;
		Vector3 at = player.transform.position;
		player.GetComponent<MegamanParticles>().GenerateParticles();
		player.SpawnParticles();
		Image ammo = null;
		Engine.Build(() => {
			ammo = Add<Image>(UI("AmmoImage", GameObject.FindGameObjectWithTag("HUD")));
			Add<AmmoImage>(ammo.gameObject);
			// A 64×32 cloud sprite scrolls with factor (-40, 0).
			Add<ScrollingScript>(Add<SpriteRenderer>(Obj("Clouds"), r => r.sprite = Blank(64, 32)).gameObject, s => s.scrollFactor = new Vector2(-40f, 0f));
		});
		Engine.RunFrames(1);
		Assert.Same(Handgun.GetComponent<SpriteRenderer>().sprite, ammo.sprite);
		Assert.Single(Live("PlayerTeleport"));
		// Exactly six teleport particles start 25 to 30 units from the player.
		Assert.All(Live("TeleportParticle"), p => Assert.InRange((at - p.transform.position).magnitude, 25f, 30f));
		Assert.Equal(6, Live("TeleportParticle").Length);
		Engine.RunSeconds(0.5f);
		Vector3[] dirs = Live("DeathParticle").Select(p => (p.transform.position - at).normalized).ToArray();
		Assert.Equal(8, dirs.Length);
		// After 0.5 s eight death particles fly out in eight distinct directions. Each angle is
		// rounded to two decimals, so two particles that share a direction would count once.
		Assert.Equal(8, dirs.Select(d => System.Math.Round(Mathf.Atan2(d.y, d.x), 2)).Distinct().Count());
		float min = 0f, max = 0f;
		// Over 45 frames the clouds' x must dip just below 0, but not past -40, and also reach
		// beyond 400, but not past 30 tiles.
		for (int f = 0; f < 45; f++, Engine.RunFrames(1)) {
			min = System.Math.Min(min, GameObject.Find("Clouds").transform.position.x);
			max = Mathf.Max(max, GameObject.Find("Clouds").transform.position.x);
		}
		Assert.True(min < 0f && min > -40f);
		Assert.True(max > 400f && max <= 30 * TileSize);
		Assert.Empty(Live("DeathParticle").Concat(Live("TeleportParticle")));
	}

	[Fact]
	public void ParticlesAndRotatorsMoveFrameByFrame () {
		GameObject spark = null;
		Engine.Build(() => {
			// The spark is a 2×2 template. The emitter at (10, 20) makes one copy per frame, so
			// five frames give five sparks, all at x 10 and within 10 of y 20.
			spark = Engine.MakePrefab(Prefab("Spark", null, 0, 2, 2));
			Add<ParticleSpeeder>(spark);
			Add<ParticleScript>(Obj("Emitter", null, null, 0, 10f, 20f), p => p.particles = spark);
			Add<EnergyPortalParticleScript>(Obj("Energy", null, null, 0, 50f, 50f));
			Add<ParticleTeleportScript>(Prefab("Ghost", null, 0, 8, 8)).GetComponent<SpriteRenderer>().color = Color.red;
			Add<RotationScript>(Obj("Saw"));
			Add<EarthRotation>(Obj("Earth"));
		});
		Transform energy = GameObject.Find("Energy").transform;
		Vector3 e0 = energy.position;
		Engine.RunFrames(5);
		GameObject[] sparks = Live("Spark");
		Assert.Equal(5, sparks.Length);
		float[] y0 = sparks.Select(s => s.transform.position.y).ToArray();
		Assert.All(sparks, s => Assert.Equal(10f, s.transform.position.x));
		Assert.All(y0, y => Assert.InRange(y, 10f, 30f));
		Engine.RunFrames(15);
		float[] y1 = sparks.Select(s => s.transform.position.y).ToArray();
		Vector3 e1 = energy.position;
		Engine.RunFrames(15);
		float[] y2 = sparks.Select(s => s.transform.position.y).ToArray();
		Assert.Contains(sparks, s => s.transform.position.y != y0[System.Array.IndexOf(sparks, s)]);
		for (int i = 0; i < sparks.Length; i++)
			Assert.True(Mathf.Abs(y2[i] - y1[i]) > Mathf.Abs(y1[i] - y0[i]) || y2[i] == y0[i]);
		// The energy particle covers less distance in the second interval than in the first, and 3
		// s later it is back within 0.1 of its start at (50, 50).
		Assert.True((energy.position - e1).magnitude < (e1 - e0).magnitude);
		// These angles are checked after 35 frames in all (5 + 15 + 15): the saw has turned 10
		// degrees per frame, 350 in total, and the earth 1/30 degree per frame, about 1.17.
		Assert.Equal(35 * 10f % 360f, GameObject.Find("Saw").transform.eulerAngles.z, 2);
		Assert.Equal(35f / 30f, GameObject.Find("Earth").transform.eulerAngles.y, 2);
		ParticleTeleportScript ghost = Find<ParticleTeleportScript>();
		// Starting the effect swaps the ghost's material to the GUI text shader and turns its
		// colour from red to white.
		ghost.StartEffect();
		Assert.Equal("GUI/Text Shader", ghost.GetComponent<SpriteRenderer>().material.shader.name);
		Assert.Equal(Color.white, ghost.GetComponent<SpriteRenderer>().color);
		Engine.RunSeconds(3f);
		Assert.True((energy.position - new Vector3(50f, 50f)).magnitude < 0.1f);
	}

	[Fact]
	public void StarsFillTheSkyAndTwinkleWhileTheImageFlipsItsLayers () {
		Texture[] first = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) }, second = { new Texture2D(1, 1), new Texture2D(1, 1) };
		Rect uv1 = new Rect(0f, 0f, 1f, 1f), uv2 = new Rect(0f, 0f, 0.5f, 1f);
		RawImage fx = null;
		Engine.Build(() => {
			Add<Camera>(Obj("Main Camera", null, "MainCamera"), c => c.orthographicSize = 100f).transform.position = new Vector3(0f, 0f, -10f);
			foreach (string sky in new[] { "Star", "HighStar" }) {
				GameObject star = Engine.MakePrefab(Prefab(sky));
				Add<SpriteRenderer>(star);
				Add<TwinkleStar>(star, t => { t.twinkle = 1f; t.starList = new List<Sprite> { Blank(1, 1), Blank(2, 2) }; });
				// Each sky type gets a spawner capped at 8 stars; only the HighStar spawner has
				// mustOverride set.
				Add<StartSpawner>(Obj(sky + "s"), s => { s.star = star; s.maxStars = 8; s.mustOverride = sky == "HighStar"; s.VerticalImit = 360f; });
			}
			fx = Add<RawImage>(UI("Fx"));
			Add<ImageFlip>(fx.gameObject, f => { f.FXLayer01 = first; f.FXLayer02 = second; f.delay = 0.5f; f.timeToSecondary = 1f; f.UVRect1 = uv1; f.UVRect2 = uv2; });
		});
		var shown = new List<Texture>();
		for (int f = 0; f < 45; f++, Engine.RunFrames(1))
			shown.Add(fx.texture);
		GameObject[] stars = Live("Star").Concat(Live("HighStar")).ToArray();
		Assert.Equal(16, stars.Length);
		Assert.All(stars, s => {
			Vector3 p = s.transform.position;
			// The camera has orthographic size 100, so every star must lie within a half-height of
			// 100 and a half-width of 100·16/9, at z 490.
			Assert.True(Mathf.Abs(p.x) <= 100f * 16f / 9f && Mathf.Abs(p.y) <= 100f && p.z == 490f);
			Assert.Contains(s.GetComponent<SpriteRenderer>().sprite, s.GetComponent<TwinkleStar>().starList);
		});
		Assert.All(Live("HighStar"), s => Assert.True(s.transform.position.y >= 0f));
		Assert.Contains(stars, s => s.GetComponent<SpriteRenderer>().color.a < 1f);
		// The image stays without a texture for the first 14 frames. From frame 15 the first layer
		// cycles one texture per frame, starting at index 1 and wrapping back to 0.
		Assert.All(shown.Take(14), t => Assert.Null(t));
		Assert.Equal(new[] { first[1], first[2], first[0], first[1] }, shown.Skip(15).Take(4));
		// The second layer shows texture 1 on exactly one frame and never shows texture 0. By the
		// end the uv rect is back at uv1.
		Assert.Equal(1, shown.Count(t => t == second[1]));
		Assert.DoesNotContain(second[0], shown);
		Assert.Equal(uv1, fx.uvRect);
	}

	[Fact]
	public void TextColoursCycleSupportButtonBlinksAlphaIsSetAndOutlineDrawsEightShadows () {
		Text score = null, label = null;
		Engine.Build(() => {
			score = Add<Text>(UI("Score"), t => t.color = Color.cyan);
			Add<TextColorChanger>(score.gameObject, c => c.colors = new[] { "#FF0000", "#00FF00" });
			Add<SupportHightlighter>(UI("WatchAd"), h => { h.normal = Color.white; h.selected = Color.blue; h.repetitionSpeed = 0.5f; });
			Add<Button>(GameObject.Find("WatchAd"));
			Add<SetInitialAlpha>(Add<Image>(UI("Dim")).gameObject, a => a.initialAlpha = 0.3f);
			label = Add<Text>(UI("Title"), t => t.text = "AB");
		});
		// The score starts in the first listed colour, red, right after the build. It switches to
		// green 0.3 s later and back to red 0.3 s after that. Disabling the changer restores its
		// own cyan.
		Assert.Equal(Color.red, score.color);
		Engine.RunFrames(1);
		Assert.Equal(Color.red, score.color);
		Engine.RunSeconds(0.3f);
		Assert.Equal(new Color(0f, 1f, 0f), score.color);
		Engine.RunSeconds(0.3f);
		Assert.Equal(Color.red, score.color);
		score.GetComponent<TextColorChanger>().enabled = false;
		Assert.Equal(Color.cyan, score.color);
		Engine.RunFrames(13); // 32 frames in all: the button's blinks below keep their times
		Button button = Find<Button>();
		// The button's normal colour alternates between white and blue every 0.5 s.
		Assert.Equal(Color.white, button.colors.normalColor);
		Engine.RunSeconds(0.5f);
		Assert.Equal(Color.blue, button.colors.normalColor);
		Engine.RunSeconds(0.5f);
		Assert.Equal(Color.white, button.colors.normalColor);
		// SetInitialAlpha puts 0.3 on the image's canvas renderer.
		Assert.Equal(0.3f, GameObject.Find("Dim").GetComponent<CanvasRenderer>().GetAlpha());

		List<UIVertex> plain = label.GetVertexStream();
		label.gameObject.AddComponent<NicerOutline>().effectDistance = new Vector2(2f, -2f);
		List<UIVertex> outlined = label.GetVertexStream();
		int n = plain.Count;
		// The outline adds eight shadow copies of the n vertices ahead of the originals, so 9n
		// vertices in all, with the originals last. The first copy is offset by the effect
		// distance (2, -2), and every shadow is black at alpha 128.
		Assert.Equal(9 * n, outlined.Count);
		Assert.Equal(plain.Select(v => v.position), outlined.Skip(8 * n).Select(v => v.position));
		Assert.Equal(plain.Select(v => v.position + new Vector3(2f, -2f)), outlined.Take(n).Select(v => v.position));
		Assert.All(outlined.Take(8 * n), v => Assert.Equal(new Color32(0, 0, 0, 128), v.color));
	}
}
