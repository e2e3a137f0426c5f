// The level jobs (aim and launch, checkpoints, hazards and lives, revive, orbs and level complete,
// pause menu, shop), played through the example's scenes as a user plays them.
using System;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	static PlinkController P => GameObject.FindWithTag("Player").GetComponent<PlinkController>();
	static int Lives => (int)Host.Get(P, "lives");
	static float Energy => (float)Host.Get(P, "energy");

	// Loads Level01 past its spawn hold, as the level grid does.
	static Host Level() {
		var h = new Host();
		Scenes.Register();
		EngineHost.LoadScene("Level01");
		EngineHost.StepSeconds(1.2f);
		return h;
	}

	// Saved settings of an earlier launch, with that many revives.
	static void Seed(int revives) {
		foreach (var k in new[] { "volume", "goodGFX", "rightHanded", "levels" }) PlayerPrefs.SetInt(k, 1);
		PlayerPrefs.SetInt("revives", revives);
		PlayerPrefs.Save();
	}

	// The text of a UI panel, shown or not (the power bar's panels only while shown).
	static string Text(string name) {
		UIComponent c = UIController.Instance.GetUIComponentInTree(name) ?? Host.Visible(name);
		return c.GetComponentInChildren<GUIText>().text;
	}

	// Turns frames until the condition holds (at most 20 s of game time).
	static void Until(Func<bool> done) {
		for (int i = 0; i < 1000 && !done(); i++) EngineHost.Step();
		Assert.True(done());
	}

	static bool Near(Vector3 a, Vector2 b, float d = 0.3f) { return Vector2.Distance(a, b) < d; }

	// Kills the player on every step it overlaps, as a closing door does.
	class KillZone : MonoBehaviour {
		void OnTriggerStay2D(Collider2D c) { if (c.GetComponent<PlinkController>() != null) P.Kill(); }
	}

	[Fact]
	public void DragOnThePadAimsAndLaunchesSpendingEnergy() {
		var h = Level();
		PlinkController p = P;
		var line = (LineRenderer)Host.Get(p.GetComponent<PathController>(), "mLineRenderer");
		var bar = UnityEngine.Object.FindObjectOfType<PowerBarGUI>();
		Rect pad = UnityEngine.Object.FindObjectOfType<TouchPadBehavior>().pad.pixelInset;
		Vector2 to = pad.center + new Vector2(0.6f, 0.8f) * (pad.width * 0.5f);
		EngineHost.SetMouse(pad.center, true);
		EngineHost.Step();
		EngineHost.SetMouse(to, true);
		EngineHost.Step(10);
		Assert.True(line.renderer.enabled);
		Vector2 v = p.rigidbody2D.velocity;
		EngineHost.SetMouse(to, false);
		EngineHost.Step(2);
		Vector2 dv = p.rigidbody2D.velocity - v;
		Assert.True(dv.x > 5f && dv.y > 5f, "launch " + dv);
		Assert.False(line.renderer.enabled);
		float e = Energy;
		Assert.InRange(e, 0.5f, 0.95f);
		Assert.Equal(e, (float)Host.Get(bar, "mPercent"), 3);
		float full = (float)Host.Get(bar, "initHeight");
		Assert.Equal(full * e, (float)Host.Get(bar, "tarHeight"), 2);
		EngineHost.Step(30);
		Assert.InRange(Host.Visible("barFill").guiTexture.pixelInset.height, full * e, full - 1f);

		// A drag that starts outside the pad launches nothing and spends nothing.
		v = p.rigidbody2D.velocity;
		EngineHost.SetMouse(pad.center - new Vector2(pad.width * 1.5f, 0f), true);
		EngineHost.Step();
		EngineHost.SetMouse(pad.center, true);
		EngineHost.Step(10);
		EngineHost.SetMouse(pad.center, false);
		EngineHost.Step(2);
		Assert.Equal(v.x, p.rigidbody2D.velocity.x, 3);
		Assert.Equal(e, Energy);

		// With no energy left, a drag on the pad launches nothing.
		p.AddEnergy(-1f);
		v = p.rigidbody2D.velocity;
		h.Run("drag 0.6 0.8");
		Assert.Equal(v.x, p.rigidbody2D.velocity.x, 3);
		Assert.Equal(0f, (float)Host.Get(bar, "tarHeight"));

		// No path stays drawn after the drags that launched nothing.
		Assert.False(line.renderer.enabled, "path left drawn");
	}

	[Fact]
	public void CheckpointRechargesAndRespawnRestoresTheLevel() {
		var h = Level();
		PlinkController p = P;
		var cam = Camera.main.GetComponent<CameraController>();
		// A ready checkpoint on the path of the first launch, built as the start one is.
		var go = new GameObject("Checkpoint");
		go.transform.position = new Vector3(8f, -3f, 0f);
		go.AddComponent<ParticleSystem>();
		var cp = go.AddComponent<SpawnPoint>();
		cp.state = SpawnPoint.State.Ready;
		cp.spawnClip = new AudioClip("spawn", 1f);
		cp.rechargeClip = new AudioClip("recharge", 1f);
		new GameObject("Origin").transform.parent = go.transform;
		var box = new GameObject("Collider").AddComponent<BoxCollider2D>();
		box.transform.position = go.transform.position;
		box.transform.parent = go.transform;
		box.isTrigger = true;
		box.size = new Vector2(2f, 2f);
		var crate = new GameObject("Crate").AddComponent<ResetableBehavior>();
		crate.transform.position = new Vector3(2f, 2f, 0f);

		h.Run("drag 0.8 0.4");
		Assert.True(Energy < 1f);
		Until(() => p.lastCheckpoint == cp);
		Assert.Equal(1f, Energy);
		Until(() => cp.state == SpawnPoint.State.Idle);

		// Zoom, gravity and the crate change; a death brings them back at the checkpoint.
		cam.SetZoom(20f);
		Physics2D.gravity = new Vector2(0f, -5f);
		crate.transform.position = new Vector3(5f, 5f, 0f);
		Until(() => Lives == 4);
		h.Run("wait 1.2");
		Assert.True(Near(p.transform.position, new Vector2(8f, -2f)), "at " + p.transform.position);
		Assert.Equal(new Vector2(0f, -9.81f), Physics2D.gravity);
		Assert.Equal(10f, (float)Host.Get(cam, "targetDist"));
		Assert.True(Near(crate.transform.position, new Vector2(2f, 2f), 0.01f));
		float d = cam.distance;
		EngineHost.Step(20);
		Assert.True(cam.distance < d);

		// A death within the second after the spawn lets go still respawns the player.
		SpawnPoint.State state = cp.state;
		p.Kill();
		h.Run("wait 1.2");
		Assert.Equal(3, Lives);
		Assert.True(Near(p.transform.position, new Vector2(8f, -2f)), "not respawned after a death in state " + state + ": at " + p.transform.position);
	}

	[Fact]
	public void SpikesCostALifeAndTheLastOneFailsTheLevel() {
		var h = Level();
		PlinkController p = P;
		// A crate that falls on the spikes costs no life.
		var crate = new GameObject("Crate");
		crate.AddComponent<Rigidbody2D>().velocity = new Vector2(0f, -20f); crate.AddComponent<CircleCollider2D>();
		crate.transform.position = new Vector3(5f, Scenes.SpikeY + 1f, 0f);
		h.Run("wait 0.2");
		Assert.True(crate.transform.position.y < Scenes.SpikeY - 1f);
		Assert.Equal(5, Lives);
		h.Run("drag 0.6 0.8");
		Assert.True(Energy < 1f);
		Until(() => Lives == 4);
		Assert.Equal("4", Text("livesLabel"));
		h.Run("wait 1");
		Assert.True(Near(p.transform.position, Scenes.Spawn + Vector2.up), "at " + p.transform.position);
		Assert.Equal(1f, Energy);

		// A zone that kills on every step of the overlap costs one life.
		var zone = new GameObject("KillZone");
		zone.transform.position = new Vector3(0f, -9f, 0f);
		zone.AddComponent<KillZone>();
		var zc = zone.AddComponent<BoxCollider2D>();
		zc.isTrigger = true;
		zc.size = new Vector2(4f, 2f);
		Until(() => Lives < 4);
		Assert.True(p.transform.position.y > -10.6f, "not the zone: " + p.transform.position);
		h.Run("wait 0.5");
		Assert.Equal(3, Lives);
		UnityEngine.Object.Destroy(zone);

		h.Run("wait 15");
		Assert.Equal("LevelFailed", Host.CurrentFrame());
		Assert.Equal("0", Text("livesLabel"));
		Assert.NotNull(Host.Visible("FailShop"));
		Assert.Null(Host.Visible("Revive"));
		Assert.Null(Host.Visible("ReviveButtonText"));
	}

	[Fact]
	public void ReviveUsesASavedReviveAndPlaysOn() {
		Seed(2);
		var h = Level();
		h.Run("wait 15");
		Assert.Equal("LevelFailed", Host.CurrentFrame());
		Assert.Null(Host.Visible("FailShop"));
		Assert.Equal("2", Text("ReviveButtonText"));
		h.Run("click Revive");
		Assert.Equal("RevivePanel", Host.CurrentFrame());
		h.Run("click Yes");
		Assert.Equal("Main", Host.CurrentFrame());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, MainScript.Instance.revives);
		Assert.Equal("1", Text("ReviveIconText"));
		Assert.Equal(5, Lives);
		Assert.Equal("5", Text("livesLabel"));
		Assert.True(Near(P.transform.position, Scenes.Spawn + Vector2.up), "at " + P.transform.position);
		h.Run("wait 0.5");
		Vector3 at = P.transform.position;
		h.Run("drag 0.8 0.4");
		Assert.True(P.transform.position.x > at.x + 0.5f);
		Relaunch();
		Assert.Equal(1, PlayerPrefs.GetInt("revives"));
	}

	[Fact]
	public void OrbsCountAndTheFinishSavesEachBestAndUnlocks() {
		var h = Level();
		// A slow run: one fall on the spikes first, then both orbs and the finish.
		Until(() => Lives == 4);
		h.Run("wait 1.2");
		h.Run("drag 0.8 0.4");
		h.Run("drag 0.8 0.4");
		Assert.Equal("1 / 2", Text("OrbCount"));
		h.Run("wait 2");
		Assert.Equal("2 / 2", Text("OrbCount"));
		Assert.Equal("LevelComplete", Host.CurrentFrame());
		foreach (var b in new[] { "Next", "Replay", "Menu" }) Assert.NotNull(Host.Visible(b));
		int time = PlayerPrefs.GetInt("Level1Time");
		Assert.True(time >= 4, "time " + time);
		Assert.Equal(2, PlayerPrefs.GetInt("Level1Orbs"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level1Stars"));
		Assert.Equal(2, PlayerPrefs.GetInt("levels"));
		h.Run("click Next");
		Assert.Equal("Level02", Application.loadedLevelName);

		// The next launch's level grid offers Level02 and shows Level01's stars.
		Relaunch();
		h = new Host();
		h.Start();
		h.Run("click Play");
		Assert.IsType<UIButtonLevel>(Host.Visible("Level02"));
		Assert.IsType<UIPanel>(Host.Visible("Level03"));
		Assert.Equal("levelStars3", Host.Visible("Level01").guiTexture.texture.name);

		// A faster run with one orb saves its time and keeps the orbs and stars.
		h.Run("click Level01");
		Assert.Equal("Level01", Application.loadedLevelName);
		h.Run("drag 0.8 0.4");
		h.Run("drag 0.8 -0.4");
		h.Run("wait 2");
		Assert.Equal("LevelComplete", Host.CurrentFrame());
		Assert.Equal(1, MainScript.Instance.orbCount);
		Assert.True(PlayerPrefs.GetInt("Level1Time") < time);
		Assert.Equal(2, PlayerPrefs.GetInt("Level1Orbs"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level1Stars"));
	}

	[Fact]
	public void PauseMenuStopsTimeAndLeads() {
		var h = Level();
		h.Run("click Pause");
		Assert.Equal("Menu", Host.CurrentFrame());
		Assert.Equal(0f, Time.timeScale);
		Vector3 at = P.transform.position;
		h.Run("wait 1");
		Assert.Equal(at, P.transform.position);
		h.Run("click Volume");
		Assert.False(MainScript.Instance.volume);
		h.Run("click Volume");
		Assert.True(MainScript.Instance.volume);
		h.Run("click Resume");
		Assert.Equal("Main", Host.CurrentFrame());
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(at, P.transform.position);

		MainScript ms = MainScript.Instance;
		h.Run("click Pause");
		h.Run("click Restart");
		Assert.NotSame(ms, MainScript.Instance);
		Assert.Equal("Level01", Application.loadedLevelName);
		Assert.Equal("Main", Host.CurrentFrame());
		Assert.Equal(1f, Time.timeScale);

		h.Run("click Pause");
		h.Run("click Main");
		Assert.Equal("MenuExit", Host.CurrentFrame());
		h.Run("click No");
		Assert.Equal("Menu", Host.CurrentFrame());
		h.Run("click Main");
		h.Run("click Yes");
		Assert.Equal("IntroScene01", Application.loadedLevelName);
		Assert.NotNull(Host.Visible("Play"));
	}

	[Fact]
	public void ShopSellsRevivesOnlyWhenPaid() {
		var h = new Host();
		h.Start();
		string log = Out(() => h.Run("click Shop"));
		// The store is asked while Connect shows, and its answer shows the Shop.
		Assert.Matches(@"(?i)\[main\]\[shop\][\s\S]*OnGameEvent\(inventorySucceeded\)", log);
		Assert.Equal("Shop", Host.CurrentFrame());
		h.Run("click revive_5");
		Assert.Equal("Main", Host.CurrentFrame());
		Assert.Equal(0, MainScript.Instance.revives);
		Assert.Equal(0, PlayerPrefs.GetInt("revives"));

		Store.paid = true;
		try {
			h.Run("click Play");
			h.Run("click Level01");
			h.Run("wait 15");
			Assert.Equal("LevelFailed", Host.CurrentFrame());
			Assert.Null(Host.Visible("Revive"));
			h.Run("click FailShop");
			Assert.Equal("Shop", Host.CurrentFrame());
			h.Run("click revive_5");
			Assert.Equal("LevelFailed", Host.CurrentFrame());
			Assert.NotNull(Host.Visible("Revive"));
			Assert.Equal("5", Text("ReviveButtonText"));
			Relaunch();
			Assert.Equal(5, PlayerPrefs.GetInt("revives"));
		} finally {
			Store.paid = false;
		}
	}
}
