using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

// Level devices and scene scripts, each built as its prefab holds it.
public class DeviceTests : GameTest {
	const PoweredEntity.Power On = PoweredEntity.Power.On;
	PlinkController P; CameraController Cam; MainScript MS;
	int Lives => (int)Host.Get(P, "lives");
	Vector3 PPos { get => P.transform.position; set => P.transform.position = value; }
	Vector2 PVel { get => P.rigidbody2D.velocity; set => P.rigidbody2D.velocity = value; }

	static AudioClip Clip(string n = "clip") => new AudioClip(n, 1f);
	static GameObject O(string n, float x = 0, float y = 0, GameObject parent = null, params Type[] cs) {
		var g = new GameObject(n);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		foreach (var t in cs) g.AddComponent(t);
		return g;
	}
	static GameObject T(GameObject g) { g.AddComponent<BoxCollider2D>().isTrigger = true; return g; }
	static PoweredEntity Ent(float x, float y) => O("E", x, y).AddComponent<PoweredEntity>();

	// The scene: camera, player (at px, py), services, power bar, a spawn point far below; then the device.
	void Scene(Action device, int level = 0, float px = 0, float py = 0) {
		RegisterScene("T", () => {
			var cam = O("Cam", px, py, null, typeof(Camera), typeof(CameraController));
			cam.tag = "MainCamera"; cam.transform.position = new Vector3(px, py, -10);
			var p = O("Player", px, py, null, typeof(Rigidbody2D), typeof(CircleCollider2D));
			p.tag = "Player";
			var path = p.AddComponent<PathController>();
			path.pathPrefab = MakePrefab(() => O("Dot", 0, 0, null, typeof(Renderer)));
			path.lineRendererObject = MakePrefab(() => O("Line", 0, 0, null, typeof(LineRenderer)));
			var pc = p.AddComponent<PlinkController>();
			O("Light", 0, 0, p, typeof(Light));
			var ms = O("Main").AddComponent<MainScript>();
			ms.nextLevel.levelNumber = level;
			ms.powerBarGUI = O("PowerBar", 0, 0, null, typeof(PowerBarGUI));
			O("Files", 0, 0, null, typeof(FileHandler)); O("Prompt", 0, 0, null, typeof(MessagePrompt));
			var sp = O("Spawn", 0, -40, null, typeof(ParticleSystem)); O("Origin", 0, 0, sp); O("Collider", 0, 0, sp, typeof(BoxCollider2D));
			var s = pc.lastCheckpoint = sp.AddComponent<SpawnPoint>(); s.spawnClip = s.rechargeClip = Clip();
			device();
		});
		LoadScene("T");
		P = GameObject.FindWithTag("Player").GetComponent<PlinkController>();
		Cam = Camera.main.GetComponent<CameraController>(); MS = MainScript.Instance;
		Physics2D.gravity = Vector2.zero;
	}

	// Press and release the mouse at a world point's screen point (camera looking along +z).
	static void Click(Vector3 w) {
		var c = Camera.main.transform.position; float h = -c.z * (float)Math.Tan(Math.PI / 6), hw = h * Screen.width / Screen.height;
		var s = new Vector2(((w.x - c.x) / hw + 1) / 2 * Screen.width, ((w.y - c.y) / h + 1) / 2 * Screen.height);
		SetMouse(s, true); Step(); SetMouse(s, false); Step();
	}

	static S Switch<S>(float x, float y, params PoweredEntity[] es) where S : PowerSwitch {
		var g = O("Switch", x, y, null, typeof(ParticleSystem));
		O("Collider", 0, 0, O("Button", 0, 0, g, typeof(Renderer)), typeof(BoxCollider2D));
		O("Arrow", 0, 1, g, typeof(Renderer)); O("LoadOrigin", 0, 0, g); O("Load_Top", 0, 0, g);
		var s = g.AddComponent<S>(); s.poweredEntity = es; s.lineMaterial = new Material("line");
		s.audioClick = Clip("click"); s.audioOn = Clip("on"); s.audioOff = Clip("off");
		if (s is PowerTimer t) t.audioBleep = Clip();
		return s;
	}
	void Hit(PowerSwitch s) { PPos = s.transform.FindChild("Button").FindChild("Collider").position; }

	[Fact] // A switch powers its device, plays its click and on sounds and lights its line; one set to Off powers its device off
	public void PowerSwitchTurnsItsDevicesOnOrOff() {
		PoweredEntity a = null, b = null; PowerSwitch on = null, off = null;
		Scene(() => { a = Ent(5, 5); b = Ent(-5, 5); b.power = On; on = Switch<PowerSwitch>(3, 0, a); off = Switch<PowerSwitch>(-3, 0, b); off.turn = PowerSwitch.Turn.Off; });
		Step(2);
		var line = on.GetComponentInChildren<LineRenderer>();
		Assert.Equal(0f, line.startColor.a);
		Hit(on); StepSeconds(0.6f);
		Assert.Equal(new[] { 0.2f, 0.3f }, Array.ConvertAll(on.GetComponents<AudioSource>(), x => x.volume));
		StepSeconds(0.6f);
		Assert.True(a.IsOn()); Assert.Equal(1f, line.startColor.a);
		Hit(off); StepSeconds(1.2f);
		Assert.False(b.IsOn()); Assert.Equal(0f, off.GetComponentInChildren<LineRenderer>().startColor.a);
	}

	[Fact] // A timer powers back after its duration; a clock cycles its device and beam
	public void PowerTimerAndClockCycleTheirDevices() {
		PoweredEntity a = null, b = null; PowerTimer t = null; Renderer beam = null;
		Scene(() => {
			a = Ent(5, 5); b = Ent(-5, 5); t = Switch<PowerTimer>(3, 0, a); t.duration = 2;
			var g = O("Clock", -3, 0); beam = O("Beam", 0, 0, g, typeof(Renderer)).renderer; O("ClockHand", 0, 0, g); O("Particles", 0, 0, g, typeof(ParticleSystem));
			var c = g.AddComponent<PowerClock>(); c.poweredEntity = new[] { b }; c.lineMaterial = new Material("l"); c.audioOn = c.audioOff = Clip(); c.runTime = 2;
		});
		Step(); Hit(t); StepSeconds(1.5f);
		Assert.True(a.IsOn()); Assert.True(b.IsOn()); Assert.True(beam.enabled);
		StepSeconds(2f);
		Assert.False(a.IsOn()); Assert.False(b.IsOn()); Assert.False(beam.enabled);
		StepSeconds(2f);
		Assert.True(b.IsOn());
	}

	[Fact] // A power pad holds the player; a click on its button powers each device in turn, camera on it
	public void PowerPadPowersEachDeviceInTurn() {
		PoweredEntity a = null, b = null; PowerPad pad = null;
		Scene(() => {
			a = Ent(8, 0); b = Ent(-8, 0);
			var g = O("Pad", 0, 0, null, typeof(ParticleSystem)); O("Button", 3, 0, g, typeof(BoxCollider2D)); T(O("Collider", 0, 0, g));
			pad = g.AddComponent<PowerPad>(); pad.poweredEntity = new[] { a, b };
		});
		PVel = new Vector2(3, 0); StepSeconds(2);
		Assert.True(Vector2.Distance(PPos, new Vector2(0, 1.25f)) < 0.1f);
		Click(new Vector3(3, 0, 0)); StepSeconds(2.5f);
		Assert.True(a.IsOn()); Assert.False(b.IsOn()); Assert.Equal(a.transform, Cam.target); Assert.InRange(Cam.transform.position.x, 7.5f, 8.5f);
		StepSeconds(2);
		Assert.Equal(b.transform, Cam.target); Assert.InRange(Cam.transform.position.x, -8.5f, -7.5f);
		StepSeconds(2);
		Assert.True(b.IsOn()); Assert.Equal(P.transform, Cam.target); Assert.Equal(PowerPad.State.Off, pad.state);
	}

	[Fact] // A door closes without power, crushing the player (a life lost) and not for a crate in it, and opens with it
	public void DoorCrushesOnlyThePlayer() {
		DoorBehavior d = null;
		Scene(() => {
			var g = O("Door"); O("Origin1", 0, 1, g); O("Origin2", 0, -1, g); T(O("KillZone", 0, 0, g));
			d = g.AddComponent<DoorBehavior>(); d.state = DoorBehavior.State.Open; d.power = On;
			O("Crate", 0, 0, null, typeof(Rigidbody2D), typeof(CircleCollider2D));
		}, 0, 10, 0);
		StepSeconds(1); Assert.Equal(5, Lives);
		d.SetPower(false); StepSeconds(1.5f); Assert.Equal(DoorBehavior.State.Closing, d.state);
		StepSeconds(3); Assert.Equal(DoorBehavior.State.Closed, d.state); Assert.Equal(5, Lives);
		PPos = Vector3.zero; Step(2); Assert.Equal(4, Lives);
		d.SetPower(true); StepSeconds(4.5f);
		Assert.Equal(DoorBehavior.State.Open, d.state); Assert.True(d.transform.FindChild("Origin1").localScale.y < 0.5f);
	}

	// A death ray at x from its start point to its end point (given from the ray).
	static DeathRay Ray(float x, float sx, float sy, float ex, float ey) {
		var g = O("Ray", x, 0); T(O("Collider", 0, 0.5f, O("Origin", 0, 0, g)));
		O("StartPoint", sx, sy, g, typeof(ParticleSystem)); O("EndPoint", ex, ey, g, typeof(ParticleSystem)); O("DamageParticles", 0, 0, g, typeof(ParticleSystem));
		var r = g.AddComponent<DeathRay>(); r.clip = Clip();
		return r;
	}

	[Fact] // A death ray kills while on, not while off, and kills one standing in it as it powers on
	public void DeathRayKillsOnlyWhileOn() {
		DeathRay r = null;
		Scene(() => r = Ray(4, 0, 0, 0, 4));
		Step(); PPos = new Vector3(4, 2, 0); StepSeconds(0.5f);
		Assert.Equal(5, Lives);
		PPos = Vector3.zero; r.SetPower(true); StepSeconds(0.5f);
		PPos = new Vector3(4, 2, 0); Step(2);
		Assert.Equal(4, Lives);
		r.SetPower(false); StepSeconds(3); // respawned, with the level's gravity back
		Physics2D.gravity = Vector2.zero; PVel = Vector2.zero; PPos = new Vector3(4, 2, 0); StepSeconds(0.5f);
		Assert.Equal(4, Lives);
		r.SetPower(true); StepSeconds(0.5f);
		Assert.Equal(3, Lives);
	}

	[Fact] // A ray laid along x kills near its far end, and not beside it
	public void DeathRayLaidSidewaysKillsAlongItsLength() {
		DeathRay r = null;
		Scene(() => r = Ray(0, -4, 0, 4, 0), 0, 0, 5);
		Step(); r.SetPower(true); StepSeconds(0.5f);
		PPos = new Vector3(0, 2, 0); Step(2); Assert.Equal(5, Lives);
		PPos = new Vector3(3, 0, 0); Step(2); Assert.Equal(4, Lives);
	}

	[Fact] // A force lift carries the player held in it to its end
	public void ForceLiftCarriesThePlayerToItsEnd() {
		Scene(() => {
			var g = O("ForceLift"); O("Origin", 0, 0, g); T(O("Lift", 0, 0, g)); O("StartPoint", 0, 0, g); O("EndPoint", 0, 8, g);
			var f = g.AddComponent<ForceLift>(); f.power = On; f.speed = 3; f.audio = Clip();
		}, 0, 0, 1.25f);
		StepSeconds(1); Assert.InRange(PPos.y, 2f, 6f); Assert.True(Math.Abs(PPos.x) < 0.1f);
		StepSeconds(3); Assert.InRange(PPos.y, 6.4f, 7.1f);
	}

	[Fact] // A force wall turns back a player moving into it
	public void ForceWallTurnsThePlayerBack() {
		Scene(() => {
			var g = O("Wall"); O("Particles", 0, 0, T(O("Origin", 0, 0, g)), typeof(ParticleSystem));
			O("StartPoint", -2, 0, g, typeof(ParticleSystem)); O("EndPoint", 2, 0, g, typeof(ParticleSystem)); O("Arrow", 0, 0, g, typeof(Renderer));
			var w = g.AddComponent<ForceWall>(); w.power = On; w.clip = Clip();
		}, 0, 0, 3);
		PVel = new Vector2(0, -6); StepSeconds(1);
		Assert.True(PVel.y > 2); Assert.True(PPos.y > 1.5f);
	}

	[Fact] // A field force pushes a body inside it along its up
	public void FieldForcePushesAlongItsUp() {
		Scene(() => {
			var g = O("Field"); var o = T(O("Origin", 0, 2, g)); o.transform.localScale = new Vector3(1, 4, 1); O("Particles", 0, 0, o, typeof(ParticleSystem));
			var f = g.AddComponent<FieldForce>(); f.power = On; f.force = 20; f.clip = Clip();
		}, 0, 0, 1);
		StepSeconds(0.3f);
		Assert.True(PVel.y > 3);
	}

	static StasisPad Stasis() {
		var g = O("Stasis"); T(O("Collider", 0, 0, g)); O("Particles", 0, 0, g, typeof(ParticleSystem));
		var s = g.AddComponent<StasisPad>(); s.power = On; s.clip = Clip(); return s;
	}

	[Fact] // A stasis pad holds the player while on and lets go when off
	public void StasisPadHoldsThePlayerWhileOn() {
		StasisPad s = null;
		Scene(() => s = Stasis(), 0, 0, 0.5f);
		PVel = new Vector2(3, 0); StepSeconds(1.5f);
		Assert.True(Vector2.Distance(PPos, new Vector2(0, 1)) < 0.1f);
		s.SetPower(false); StepSeconds(1.1f); PVel = new Vector2(3, 0); StepSeconds(1);
		Assert.True(PPos.x > 2);
	}

	static Teleportal Portal(float x, float z) {
		var g = O("Portal", x, 0, null, typeof(BoxCollider2D)); g.transform.eulerAngles = new Vector3(0, 0, z);
		O("Origin", 0, 0, g); O("Graphic", 0, 0, g); O("Particles", 0, 0, g, typeof(ParticleSystem));
		var t = g.AddComponent<Teleportal>(); t.clip = Clip(); return t;
	}

	[Fact] // A teleportal moves a body to its exit, turned, and not while the exit is off
	public void TeleportalMovesABodyToItsExit() {
		Teleportal a = null, b = null;
		Scene(() => { a = Portal(0, 0); b = Portal(10, -90); a.exitPortal = b; a.power = On; }, 0, 0, 2);
		PVel = new Vector2(0, -5); StepSeconds(1);
		Assert.True(Math.Abs(PPos.x) < 1);
		b.SetPower(true); StepSeconds(4.5f);
		PPos = new Vector3(0, 2, 0); PVel = new Vector2(0, -5); StepSeconds(0.4f);
		Assert.InRange(PPos.x, 10.5f, 15f); Assert.True(Math.Abs(PPos.y) < 0.5f);
		Assert.True(PVel.x > 4 && Math.Abs(PVel.y) < 0.5f); Assert.Equal(270f, P.transform.eulerAngles.z, 1);
	}

	[Fact] // The camera follows its target; leaving a zoom region's collider eases to its zoom
	public void CameraFollowsAndZoomRegionSetsZoom() {
		Scene(() => { var g = O("Zoom"); T(O("Collider1", -5, 0, g, typeof(Renderer))); T(O("Collider2", 5, 0, g, typeof(Renderer))); g.AddComponent<CameraZoomModify>(); }, 0, 6, 3);
		StepSeconds(2);
		Assert.True(Vector3.Distance(Cam.transform.position, new Vector3(6, 4, -10)) < 0.01f);
		PPos = new Vector3(-5, 0, 0); Step(2); PPos = new Vector3(0, 3, 0); StepSeconds(1);
		Assert.InRange(Cam.distance, 10.5f, 11.9f);
		StepSeconds(6); Assert.Equal(12f, Cam.distance); Assert.Equal(-12f, Cam.transform.position.z, 3);
		PPos = new Vector3(5, 0, 0); Step(2); PPos = new Vector3(0, 3, 0); StepSeconds(8);
		Assert.Equal(16f, Cam.distance);
	}

	[Fact] // ImpactModify caps the speed of a body that hits it
	public void ImpactModifyCapsSpeed() {
		Scene(() => O("Impact", 0, 0, null, typeof(BoxCollider2D), typeof(ImpactModify)), 0, 0, 2);
		PVel = new Vector2(0, -10); Step(10);
		Assert.Equal(4f, PVel.magnitude, 3); Assert.True(PVel.y < 0);
	}

	[Fact] // Near the finish, the fog and the background blend toward the end colour
	public void FogBlendsNearTheFinish() {
		Scene(() => O("LevelFinish", 100, 0), 2);
		Step(); Assert.Equal(0.15f, RenderSettings.fogColor.b, 3);
		PPos = new Vector3(75, 0, 0); Step();
		Assert.Equal(0.275f, RenderSettings.fogColor.b, 3); Assert.Equal(RenderSettings.fogColor, Camera.main.backgroundColor);
	}

	[Fact] // A foreground fades while the player is inside and shows again after
	public void ForegroundFadesWhileThePlayerIsInside() {
		Renderer r = null;
		Scene(() => r = T(O("Fg", 0, 0, null, typeof(Renderer), typeof(ForegroundFader))).renderer, 0, 5, 0);
		Step(); PPos = Vector3.zero; StepSeconds(1.5f);
		float a = r.material.color.a; Assert.True(a < 0.7f);
		StepSeconds(2); Assert.Equal(0f, r.material.color.a);
		PPos = new Vector3(5, 0, 0); StepSeconds(3.5f);
		Assert.True(r.material.color.a > a + 0.3f);
		StepSeconds(2); Assert.Equal(1f, r.material.color.a);
	}

	[Fact] // TextFadeRegion fades by distance; TextFadeTimed fades out once the player turns away
	public void TextFadesByDistanceAndTime() {
		TextMesh reg = null, tim = null;
		Scene(() => { reg = O("Reg", 2, 0, null, typeof(TextMesh), typeof(TextFadeRegion)).GetComponent<TextMesh>(); tim = O("Tim", -2, 0, null, typeof(TextMesh), typeof(TextFadeTimed)).GetComponent<TextMesh>(); });
		StepSeconds(1);
		Assert.InRange(reg.color.a, 0.55f, 0.65f); Assert.InRange(tim.color.a, 0.55f, 0.65f);
		PPos = new Vector3(0.5f, 0, 0); Step(); PPos = new Vector3(10, 0, 0); StepSeconds(3);
		Assert.True(reg.color.a < 0.05f); Assert.Equal(0f, tim.color.a); Assert.False(tim.GetComponent<TextFadeTimed>().enabled);
	}

	[Fact] // An activated GUITextButton loads its level when clicked
	public void TextButtonLoadsItsLevel() {
		GUITextButton b = null;
		RegisterScene("Target", () => O("X"));
		Scene(() => { b = O("Btn", 3, 0, null, typeof(TextMesh), typeof(BoxCollider2D)).AddComponent<GUITextButton>(); b.level = "Target"; });
		StepSeconds(1); Click(new Vector3(3, 0, 0)); StepSeconds(3.5f);
		Assert.Equal("T", Application.loadedLevelName);
		b.Activate(); StepSeconds(3.5f); Click(new Vector3(-3, 0, 0)); StepSeconds(2);
		Assert.Equal("T", Application.loadedLevelName);
		Click(new Vector3(3, 0, 0)); StepSeconds(1.5f);
		Assert.Equal("Target", Application.loadedLevelName);
	}

	[Fact] // A PositionSetter places its object at its screen point, at the camera's distance
	public void PositionSetterPlacesAtItsScreenPoint() {
		PositionSetter s = null;
		Scene(() => { s = O("Pos", 9, 9).AddComponent<PositionSetter>(); s.posRatio = new Vector2(0.75f, 0.25f); });
		Step();
		float h = 10 * (float)Math.Tan(Math.PI / 6);
		Assert.True(Vector3.Distance(new Vector3(0.5f * h * Screen.width / Screen.height, -0.5f * h, 0), s.transform.position) < 1e-4f);
	}

	[Fact] // The ending locks the player, zooms out after its delay and loads the intro
	public void EndingZoomsOutAndReturnsToTheIntro() {
		RegisterScene("IntroScene01", () => O("Intro"));
		Scene(() => O("Ending", 0, 0, null, typeof(EndingScript)));
		Step(); P.SetPathDelta(Vector2.right); P.Jump(); Step();
		Assert.Equal(Vector2.zero, PVel);
		StepSeconds(15); Assert.Equal(10f, Cam.distance);
		StepSeconds(6); Assert.True(Cam.distance > 12);
		StepSeconds(8); Assert.Equal("IntroScene01", Application.loadedLevelName);
	}

	[Fact] // Tiled texture animation, rotators and UV scrolling
	public void DecorAnimates() {
		Material tile = new Material("tile"), uv = new Material("uv"); Transform rot = null, auto = null;
		Scene(() => {
			O("Tile", 0, 0, null, typeof(Renderer), Type.GetType("AnimateTiledTexture, Scripts")).renderer.sharedMaterial = tile;
			var r = O("Rot").AddComponent<RotateBehavior>(); r.rotateVec = new Vector3(0, 0, 90); rot = r.transform;
			var m = O("Auto").AddComponent<MC_AutoRotate>(); m.rotation = new Vector3(0, 0, 45); auto = m.transform;
			var u = O("UV", 0, 0, null, typeof(Renderer)); u.renderer.sharedMaterial = uv; u.AddComponent<UVTextureOffset>().rate = new Vector2(0.5f, 0);
		});
		StepSeconds(1);
		Assert.Equal(90f, rot.eulerAngles.z, 2); Assert.Equal(45f, auto.eulerAngles.z, 2);
		Assert.Equal(0.5f, uv.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(new Vector2(0.5f, 0.5f), tile.GetTextureScale("_MainTex"));
		var seen = new HashSet<string>();
		for (int i = 0; i < 25; i++) { Step(); seen.Add(tile.GetTextureOffset("_MainTex").ToString()); }
		Assert.Equal(4, seen.Count);
	}

	[Fact] // DeviceBuilder lays and clears a spike strip's spikes; UIBuilder builds and clears a frame; a toggle built at runtime shows
	public void BuildersBuildAndClear() {
		SpikeStrip s = null; DeviceBuilder db = null; UIBuilder ui = null;
		Scene(() => {
			var g = O("Spikes", 0, -5); O("Collider", 0, 0, g, typeof(BoxCollider2D)); O("StartPoint", 0, 0, g, typeof(Renderer)); O("EndPoint", 5, 0, g, typeof(Renderer));
			s = g.AddComponent<SpikeStrip>(); s.spikePrefab = MakePrefab(() => O("Spike", 0, 0, null, typeof(Renderer))); db = g.AddComponent<DeviceBuilder>();
			var f = O("Frame").AddComponent<UIFrame>();
			f.buttons = new[] { new UIFrame.Button { name = "A" }, new UIFrame.Button { name = "B" } };
			f.toggles = new[] { new UIFrame.Toggle { name = "V", globalSwitch = "volume" } };
			f.panels = new[] { new UIFrame.Panel { name = "P", text = "hi" } };
			ui = f.gameObject.AddComponent<UIBuilder>(); ui.BuildUI();
		});
		Step(); db.BuildDevice(); db.BuildDevice();
		var sp = s.transform.FindChild("_SpikeParent");
		Assert.Equal(4, s.transform.childCount); Assert.Equal(5, sp.childCount); Assert.Equal(new Vector3(0.5f, -5, 0), sp.GetChild(0).position);
		db.ClearDevice(); Assert.Null(s.transform.FindChild("_SpikeParent"));
		var names = new List<string>(); var ft = ui.transform;
		for (int i = 0; i < ft.childCount; i++) names.Add(ft.GetChild(i).name + ft.GetChild(i).GetComponent<UIComponent>().uiName);
		Assert.Equal(new[] { "_button[A]A", "_button[B]B", "_button[V]V", "_panel[P]P" }, names);
		ui.ClearUI(); Assert.Equal(0, ft.childCount);
		var f2 = new GameObject("Frame2").AddComponent<UIFrame>(); // built while the scene runs
		f2.buttons = new UIFrame.Button[0]; f2.panels = new UIFrame.Panel[0]; f2.toggles = new[] { new UIFrame.Toggle { name = "V", globalSwitch = "volume", sizeRatio = Vector2.one } };
		f2.BuildUI(); Step(2);
		var v = f2.transform.FindChild("_button[V]").guiTexture; Assert.False(v.enabled);
		f2.ShowUI(); Step(30); Assert.True(v.enabled);
	}

	[Fact] // A stasis pad's loop fades in, fades out and stops with the volume on; silent with it off
	public void SoundPlaysOnlyWithVolumeOn() {
		StasisPad s = null;
		Scene(() => s = Stasis(), 0, 0, 0.5f);
		Step(); var src = s.GetComponent<AudioSource>();
		Assert.True(src.isPlaying); Assert.True(src.volume < 0.15f);
		StepSeconds(0.6f); Assert.Equal(0.15f, src.volume, 3);
		s.SetPower(false); StepSeconds(1.5f); Assert.True(src.isPlaying); Assert.InRange(src.volume, 0.01f, 0.14f);
		StepSeconds(1); Assert.False(src.isPlaying);
		MS.volume = false; s.SetPower(true); StepSeconds(1.2f); PPos = new Vector3(5, 5, 0); Step(); PPos = new Vector3(0, 0.5f, 0); StepSeconds(1);
		Assert.True(Vector2.Distance(PPos, new Vector2(0, 1)) < 0.1f); Assert.False(src.isPlaying);
		Assert.Single(s.GetComponents<AudioSource>());
	}
}
