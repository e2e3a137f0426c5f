using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ButtonState = GiftizBinding.GiftizButtonState;

// The intro scene's menus, settings, rating, reward button and play time, played through the example's Host.
public class MenuTests : GameTest {
	// Seeds PlayerPrefs, then starts a launch: the intro runs until the main menu (or Rate) shows.
	static Host Launch(params (string k, int v)[] prefs) {
		foreach (var (k, v) in prefs) PlayerPrefs.SetInt(k, v);
		var h = new Host();
		h.Start();
		return h;
	}

	static int P(string key) { return PlayerPrefs.GetInt(key); }
	static string Tex(string ui) { return Host.Visible(ui)?.guiTexture.texture.name; }

	// A first launch saves the defaults and shows Main only once the intro has run; a second keeps them.
	[Fact]
	public void FirstLaunchSavesDefaultsAndShowsMainAfterIntro_SecondKeepsSaved() {
		Scenes.Register();
		EngineHost.LoadScene("IntroScene01");
		var h = new Host();
		h.Run("wait 3");
		Assert.Null(Host.Visible("Play"));
		Assert.Equal(new[] { 1, 1, 0, 1, 1 }, new[] { "volume", "goodGFX", "showFPS", "rightHanded", "levels" }.Select(P));
		Assert.True(PlayerPrefs.HasKey("rateOnStart"));
		int bucket = P("rateOnStart");
		h.Run("wait 5");
		Assert.NotNull(Host.Visible("Play"));
		Assert.Equal("Main", Host.CurrentFrame());

		Relaunch();
		Launch(("showFPS", 1));
		Assert.True(MainScript.Instance.showFPS);
		Assert.True(GameObject.FindWithTag("FPS").GetComponent<GUIText>().enabled);
		Assert.True(MainScript.Instance.goodGraphics);
		Assert.Equal(bucket, P("rateOnStart"));
	}

	// Play, Settings, About open their frames, Exit asks, and the back key goes to each fallback.
	[Fact]
	public void MenuNavigation() {
		var h = Launch();
		void Go(string cmd, string frame) { h.Run(cmd); Assert.Equal(frame, Host.CurrentFrame()); }
		Go("click Play", "Levels");
		Assert.NotNull(Host.Visible("Level01"));
		Assert.Null(Host.Visible("Play"));
		Go("key back", "Main");
		Go("click Settings", "Settings");
		Assert.NotNull(Host.Visible("Graphics"));
		Go("click Back", "Main");
		Go("click About", "About");
		Assert.NotNull(Host.Visible("AboutText"));
		Go("key back", "Main");
		Go("key back", "Exit");
		Go("click No", "Main");
		Assert.NotNull(Host.Visible("Play"));
		Assert.False(EngineHost.QuitRequested);
		Go("click Exit", "Exit");
		h.Run("click Yes");
		Assert.True(EngineHost.QuitRequested);
	}

	static void Settings(bool gfx, bool fps, bool right, bool vol) {
		MainScript ms = MainScript.Instance;
		Assert.Equal((gfx, fps, right, vol), (ms.goodGraphics, ms.showFPS, ms.rightHanded, ms.volume));
		Assert.Equal(gfx ? RenderingPath.Forward : RenderingPath.VertexLit, Camera.main.renderingPath);
		Assert.Equal(fps, GameObject.FindWithTag("FPS").GetComponent<GUIText>().enabled);
	}

	// Each toggle changes its value and what it drives; the values hold in a level and a new launch.
	[Fact]
	public void SettingsTogglesDriveTheirValuesAndAreKept() {
		var h = Launch();
		Settings(true, false, true, true);
		h.RunAll("click Settings\nclick Graphics\nclick FPS\nclick RightHanded");
		Settings(false, true, false, true);
		h.RunAll("click Back\nclick Volume");
		Settings(false, true, false, false);

		h.RunAll("click Play\nclick Level01");
		Assert.Equal("Level01", Application.loadedLevelName);
		Settings(false, true, false, false);
		Assert.True(UnityEngine.Object.FindObjectOfType<TouchPadBehavior>().pad.pixelInset.x < Screen.width * 0.5f);

		Relaunch();
		h = Launch();
		Settings(false, true, false, false);
		Assert.Equal("VolumeOff", Tex("Volume"));
		h.Run("click Settings");
		Assert.Equal(new[] { "GraphicsOff", "FPSOn", "RightHandedOff" }, new[] { "Graphics", "FPS", "RightHanded" }.Select(Tex));

	}

	// Unlocked levels show their saved stars, locked ones a lock; a click loads an unlocked level.
	[Fact]
	public void LevelSelectShowsStarsAndLoadsOnlyUnlockedLevels() {
		var h = Launch(("volume", 1), ("levels", 2), ("Level1Stars", 3));
		h.Run("click Play");
		Assert.Equal(new[] { "levelStars3", "levelStars0", "levelLocked" }, new[] { "Level01", "Level02", "Level03" }.Select(Tex));
		h.Run("click Level03");
		Assert.Equal(("IntroScene01", "Levels"), (Application.loadedLevelName, Host.CurrentFrame()));
		h.Run("click Level02");
		Assert.Equal("Level02", Application.loadedLevelName);
		Assert.Contains("prompt: LOADING...", h.Run("look"));
	}

	// Rate shows after more than 600 s of play since the last answer, on a start that matches the bucket.
	[Fact]
	public void RatePromptFollowsPlayTimeBucketAndAnswers() {
		Launch(("volume", 1), ("rateOnStart", 1), ("playTime", 600));
		Assert.Equal("Main", Host.CurrentFrame());        // not more than 600 s
		Relaunch();
		Launch(("rateOnStart", 0), ("playTime", 700));
		Assert.Equal("Main", Host.CurrentFrame());        // bucket: not at the start of play
		Relaunch();
		var h = Launch(("rateOnStart", 1));
		Assert.Equal("Rate", Host.CurrentFrame());
		Assert.Null(Host.Visible("Play"));
		h.Run("click No");
		Assert.NotNull(Host.Visible("Play"));
		Assert.False(PlayerPrefs.HasKey("isRated"));
		Relaunch();
		Launch();
		Assert.Equal("Main", Host.CurrentFrame());        // a decline waits for another 600 s
		Relaunch();
		GoogleAnalyticsV3.dispatched.Clear();
		h = Launch(("playTime", P("playTime") + 600));
		Assert.Equal("Rate", Host.CurrentFrame());
		string log = Out(() => h.Run("click Yes"));
		Assert.Contains("OpenURL: " + MainScript.Instance.rateURL, log);
		Assert.Equal(1, P("isRated"));
		Assert.Contains("Event: RateApp, Accept, OnStart: True, 1", GoogleAnalyticsV3.dispatched);
		Assert.Equal("Main", Host.CurrentFrame());
	}

	// The Giftiz button shows the service's state (also after finishing level 3), and a click tells the service.
	[Fact]
	public void GiftizButtonFollowsServiceState() {
		GiftizBinding.giftizButtonState = ButtonState.BUTTON_STATE_ATTENTION;
		var h = Launch(("volume", 1), ("levels", 3));
		Assert.Equal("giftizWarning", Tex("Giftiz"));
		h.RunAll("click Play\nclick Level03");
		for (int i = 0; i < 6 && Host.CurrentFrame() != "LevelComplete"; i++) h.RunAll("drag 0.8 0.4\nwait 1");
		Assert.Equal("LevelComplete", Host.CurrentFrame());
		h.Run("click Menu");
		Assert.Equal(("IntroScene01", "giftizBadge"), (Application.loadedLevelName, Tex("Giftiz")));
		string log = Out(() => h.Run("click Giftiz"));
		Assert.Contains("Reward service: buttonClicked", log);
		Assert.Equal(ButtonState.BUTTON_STATE_NAKED, GiftizBinding.giftizButtonState);
	}

	static int TimingSeconds(string screen) {
		string hit = GoogleAnalyticsV3.dispatched.Single(s => s.StartsWith("Timing: Play, ") && s.EndsWith(", " + screen + ", Duration of Play"));
		return int.Parse(hit.Split(", ")[1]) / 1000;
	}

	// Leaving a scene (a level load, a quit) adds its whole seconds to the play time and logs it.
	[Fact]
	public void LeavingASceneAddsPlayTimeAndLogsScreenAndDuration() {
		GoogleAnalyticsV3.dispatched.Clear();
		var h = Launch(("volume", 1), ("levels", 1), ("playTime", 100));
		Assert.Equal(new[] { "Screen: Intro Level" }, GoogleAnalyticsV3.dispatched);
		h.RunAll("click Play\nclick Level01");
		int intro = TimingSeconds("Intro Level");
		Assert.True(intro >= 7);
		Assert.Equal(100 + intro, P("playTime"));
		Assert.Contains("Screen: Level1", GoogleAnalyticsV3.dispatched);
		h.Run("wait 3");
		Relaunch();
		int level = TimingSeconds("Level1");
		Assert.True(level >= 3);
		Assert.Equal(100 + intro + level, P("playTime"));
	}
}
