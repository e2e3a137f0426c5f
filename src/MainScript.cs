/*
 * Holds the global settings and per-scene state, and ties each scene to saving, analytics and
 * rating. Awake sizes the screen, sets gravity, prepares fog colors for level scenes, spawns the
 * UI and logs the screen. FixedUpdate counts play time, which OnDestroy adds to the saved total
 * and reports. The setters push values to the camera, the FPS text and the touch pad, and
 * FileHandler loads the saved settings back through them.
 */
using UnityEngine;

/// <summary>
/// Awake and LateUpdate also run in the editor, which is why instantiation and ambient light wait
/// for play mode.
/// </summary>
[ExecuteInEditMode()]
public class MainScript : MonoBehaviour {
	[System.Serializable]
	public struct NextLevel {
		public string sceneName;
		public int levelNumber;
	}
	[HideInInspector]
	public Vector2			mScreen		= new Vector2 (1300f, 800f);
	[HideInInspector]
	public float			mAspect		= 1.625f;

	[HideInInspector]
	public bool volume			= true;
	[HideInInspector]
	public bool goodGraphics	= true;
	[HideInInspector]
	public bool showFPS;
	[HideInInspector]
	public bool rightHanded	= true;	

	[HideInInspector]
	public int unlockedLevels = 1;
	[HideInInspector]
	public int revives;
	[HideInInspector]
	public string rateURL = "https://play.google.com/store/apps/details?id=com.Dorbenix.Plink";
	[HideInInspector]
	public bool isStartOfPlay = true;

	private int rateTimeInSecs = 600;

	private string deviceID;
	private string rsaPublicKey;
	
	public Font defaultFont;
	public Texture debugBorder;
	public NextLevel nextLevel;

	private Color ambientColor, mColor, sColor, eColor;
	private Transform plinkTrans;
	private Vector3 endPosition;

	public GameObject powerBarGUI, uiController;
	public Texture touchPadTexture;
	private float durationActive;
	private int orbCountTop, levelTimeTop;
	public int orbCount, orbTotal;

	private static MainScript instance;
	public static MainScript Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(MainScript)) as MainScript;
			}
			return instance;
		}
	}
	MainScript() {}

	void Awake () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		mScreen.Set (Screen.width, Screen.height);
		mAspect = mScreen.x/mScreen.y;
		Physics2D.gravity = new Vector2 (0f, -9.81f);
		Physics.gravity = Vector3.down * 9.81f;
		deviceID = SystemInfo.deviceUniqueIdentifier;
		// Level scenes are those with a positive next-level number, and only they get fog, a
		// finish point and level colors.
		if (nextLevel.levelNumber>0) {
			RenderSettings.fog = true;
			RenderSettings.fogDensity = 0.02f;
			mColor = new Color (0.3f, 0f, 0.15f);
			sColor = mColor;
			eColor = new Color (0.05f, 0.15f, 0.4f);
			plinkTrans = GameObject.FindGameObjectWithTag("Player").transform;
			GameObject finish = GameObject.Find("LevelFinish");
			endPosition = finish!=null ? finish.transform.position : new Vector3(1000f, 0f, 0f);
			// Ambient light shifts from blue to red with the level. Next level 2 gives a ratio of
			// 0, so (0.05, 0.05, 0.15), and next level 15 gives 1, so (0.15, 0.05, 0.05).
			float ratio = (nextLevel.levelNumber-2)/13f;
			ambientColor = new Color (0.05f+ratio*0.1f, 0.05f, 0.15f-ratio*0.1f);
		}
		if (Application.isPlaying) {
			if (uiController!=null) {
				GameObject obj = (GameObject) Instantiate(uiController);
				obj.transform.parent = transform.parent;
			}
			if (nextLevel.levelNumber>1) {
				RenderSettings.ambientLight = ambientColor;
			}
		}
		if (GoogleAnalyticsV3.instance != null) {
			int curLevel = nextLevel.levelNumber-1;
			// The screen is named after the level being played, which is one below nextLevel:
			// nextLevel 4 logs Level3, and 0 logs Intro Level.
			string screenName = nextLevel.levelNumber>0 ? "Level"+curLevel : "Intro Level";
			GoogleAnalyticsV3.instance.LogScreen(screenName);
			GoogleAnalyticsV3.instance.DispatchHits();
		}
	}

	public void RunStartUIFunctions () {
		if (!Application.isPlaying) return;
		
		isStartOfPlay = false;

		// If no PersistentStartObject exists, this counts as the start of play and one is created,
		// so later calls that find it report false.
		if (FindObjectOfType<PersistentStartObject>() == null) {
			isStartOfPlay = true;
			GameObject persistentStartObject = new GameObject("_persistentStartObject["+Random.Range(0, 100)+"]");
			persistentStartObject.AddComponent<PersistentStartObject>();
		}

		// The rating prompt is offered only in the scene whose next level is 0.
		if (nextLevel.levelNumber==0) {
			if (FileHandler.Instance.CanAskToRate (rateTimeInSecs, isStartOfPlay)) {
				UIController.Instance.OnGameEvent ("rateApp");
			}
		}
	}

	public void AcceptedRate () {
		Application.OpenURL (Instance.rateURL);
		FileHandler.Instance.SetRatedValue (true);
		GoogleAnalyticsV3.instance.LogEvent("RateApp", "Accept", "OnStart: "+isStartOfPlay, 1L);
		GoogleAnalyticsV3.instance.DispatchHits();
	}
	
	public void CancelledRate () {
		// A decline is not stored as rated, so the prompt can come back later.
		FileHandler.Instance.SetRatedValue (false);
		GoogleAnalyticsV3.instance.LogEvent("RateApp", "Cancel", "OnStart: "+isStartOfPlay, 0L);
		GoogleAnalyticsV3.instance.DispatchHits();
	}

	void OnDestroy () {
		if (FileHandler.Instance != null) {
			// Play time is truncated to whole seconds: 83.7 seconds adds 83, while analytics gets
			// 83700 ms.
			FileHandler.Instance.AddToPlayTime ((int)durationActive);
		}

		if (GoogleAnalyticsV3.instance != null) {
			int curLevel = nextLevel.levelNumber-1;
			string screenName = nextLevel.levelNumber>0 ? "Level"+curLevel : "Intro Level";
			print ("DURATION: "+(long)(durationActive*1000f));
			GoogleAnalyticsV3.instance.LogTiming("Play", (long)(durationActive*1000f), screenName, "Duration of Play");
			GoogleAnalyticsV3.instance.DispatchHits();
		}
	}

	void FixedUpdate () {
		durationActive += Time.fixedDeltaTime;
	}
	
	void LateUpdate () {
		if (nextLevel.levelNumber>0) {
			const float maxDistance = 50f;
			// Within 50 units of the finish, the fog and background blend by distance/50, so 25
			// units gives 0.5. Farther away, they reset to the start color.
			float distance = Vector3.Distance(plinkTrans.position, endPosition);
			if (distance<maxDistance) {
				float ratio = distance/maxDistance;
				mColor = ColorUtil.InterpColor(eColor, sColor, mColor, ratio);
			} else {
				mColor = sColor;
			}
			RenderSettings.fogColor = mColor;
			Camera.main.backgroundColor = mColor;
		}
	}
	
	public void CompletedLevel () {
		print ("COMPLETED LEVEL: " + (nextLevel.levelNumber-1));
		// The completed level is one below nextLevel, and finishing level 3 reports the Giftiz
		// mission.
		if (nextLevel.levelNumber-1==3) {
			print ("GIFTIZ MISSION COMPLETE");
			GiftizBinding.missionComplete();
		}
		// This never lowers the unlocked count.
		if (nextLevel.levelNumber>unlockedLevels) {
			unlockedLevels = nextLevel.levelNumber;
		}
		FileHandler.Instance.SaveLevelStats (nextLevel.levelNumber-1, (int)durationActive, orbCount, orbCount==orbTotal ? 3 : orbCount*2>=orbTotal ? 2 : 1);
		FileHandler.Instance.SaveNewDataFile ();
		UIController.Instance.OnGameEvent ("LevelComplete");
	}

	public void SetVolume (bool isOn) {
		volume = isOn;
	}
	
	public void ConsumeRevive () {
		// The lowered count is saved before the player is revived.
		SetRevives (revives-1);
		FileHandler.Instance.SaveNewDataFile ();
		GameObject.FindWithTag ("Player").GetComponent<PlinkController> ().Revive();
	}

	public void AddRevives (int a) {
		SetRevives (revives + a);
		FileHandler.Instance.SaveNewDataFile ();
	}
	
	public void SetRevives (int r) {
		revives = r;
		if (UIController.Instance != null) {
			// The revive counter text is updated only when the UI and that panel exist.
			UIPanel reviveText = UIController.Instance.GetUIComponentInTree("ReviveIconText") as UIPanel;
			if (reviveText != null) {
				reviveText.SetText (""+r);
			}
		}
	}

	public void SetGraphics (bool goodGraphics) {
		this.goodGraphics = goodGraphics;
		// Low graphics switch the main camera to vertex-lit rendering.
		Camera.main.renderingPath = goodGraphics ? RenderingPath.Forward : RenderingPath.VertexLit;
	}

	public void SetFPS (bool showFPS) {
		this.showFPS = showFPS;
		GameObject fpsObj = GameObject.FindGameObjectWithTag ("FPS");
		if (fpsObj != null) {
			fpsObj.GetComponent<GUIText>().enabled = showFPS;
		}
	}

	public void SetRightHanded (bool rightHanded) {
		this.rightHanded = rightHanded;
		TouchPadBehavior touchPad = FindObjectOfType<TouchPadBehavior>();
		if (touchPad != null) {
			touchPad.SetRightHanded (rightHanded);
		}
	}

	public bool GetGlobalValue (string key) {
		// Keys match regardless of case, and unknown keys return false.
		switch (key.ToLower()) {
		case "volume"		:return volume;
		case "gfx"			:return goodGraphics;
		case "fps"			:return showFPS;
		case "righthanded"	:return rightHanded;
		}
		return false;
	}
}
