using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class LevelScratch : GameTest {
	readonly ITestOutputHelper o;
	public LevelScratch (ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Explore () {
		GameScenes.StartUp();
		GameScenes.ChooseLevel();
		var m = GameScenes.Manager;
		o.WriteLine("brief panel text: " + GameObject.Find("BriefPanel").GetComponentInChildren<Text>().text + " | MB " + m.MissionBrief);
		var pb = Resources.FindObjectsOfTypeAll<MissionBriefPause>();
		GameScenes.StartLevel();
		var p = GameScenes.Player;
		o.WriteLine("rec " + Everyplay.IsRecording() + " vis " + p.spriteRenderer.enabled + " playing " + m.isGamePlaying);
		Engine.RunSeconds(0.85f);
		o.WriteLine("vis " + p.spriteRenderer.enabled + " shield " + p.currentShieldPoints + " " + GameScenes.Hud.shieldText.text + " portals " + UnityEngine.Object.FindObjectsOfType<EnemySpawner>().Length);
		Engine.RunSeconds(0.1f);
		o.WriteLine("portals " + UnityEngine.Object.FindObjectsOfType<EnemySpawner>().Length + " brief " + (GameObject.Find("PanelBrief") != null));
		Engine.RunSeconds(1f);
		o.WriteLine("brief " + (GameObject.Find("PanelBrief") != null) + " hud " + GameScenes.Hud.timeText.text + " " + GameScenes.Hud.killsText.text + " " + GameScenes.Hud.ammoText.text);
	}
}
