using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayerScratch : GameTest {
	readonly ITestOutputHelper o;
	public PlayerScratch (ITestOutputHelper o) { this.o = o; }
	void P (string s) { o.WriteLine(s); }

	[Fact]
	public void Explore () {
		GameScenes.Level.GetComponent<ChallengeManager>().maximumEnemies = 0;
		GameScenes.StartUp();
		GameScenes.ChooseLevel();
		GameScenes.StartLevel();
		Engine.RunSeconds(1f);
		PlayerScript p = GameScenes.Player;
		P("pos " + p.transform.position + " scale " + p.transform.localScale + " grounded " + p._controller.isGrounded + " shield " + p.currentShieldPoints + " hud " + GameScenes.Hud.shieldText.text);
		Engine.SetKey(KeyCode.RightArrow, true);
		Engine.RunSeconds(0.5f);
		P("right pos " + p.transform.position + " scale " + p.transform.localScale + " v " + p._velocity);
		Engine.SetKey(KeyCode.RightArrow, false);
		Engine.SetKey(KeyCode.LeftArrow, true);
		Engine.RunSeconds(0.5f);
		P("left pos " + p.transform.position + " scale " + p.transform.localScale + " v " + p._velocity);
		Engine.SetKey(KeyCode.LeftArrow, false);
		Engine.SetKey(KeyCode.Space, true); Engine.RunFrames(1); Engine.SetKey(KeyCode.Space, false);
		for (int i = 0; i < 20; i++) { Engine.RunFrames(1); P(i + " y " + p.transform.position.y + " g " + p._controller.isGrounded + " v " + p._velocity); }
		Engine.SetKey(KeyCode.X, true); Engine.RunSeconds(1f);
		Shoot s = p.GetComponentInChildren<Shoot>();
		P("ammo " + s.weaponOptions.currentAmmo + " hud " + GameScenes.Hud.ammoText.text + " used " + GameScenes.Manager.ammoUsed + " weapon " + s.name + " at " + s.transform.position);
		foreach (var b in GameObject.FindGameObjectsWithTag("PlayerAmmo")) P("bullet " + b.transform.position + " " + b.GetComponent<Rigidbody2D>().velocity);
	}
}
