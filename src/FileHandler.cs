/*
 * Persists settings and per-level best results in PlayerPrefs and loads the settings into
 * MainScript. Start writes defaults on first launch before it loads. The rate prompt is gated by
 * saved play time, by when the last prompt was answered and by a random bucket chosen at first
 * launch. A second path writes settings as 'key=value+...' text through a byte shift keyed on the
 * device identifier, and reads them back the same way.
 */
using UnityEngine;
using System.IO;
using System.Text;


public class FileHandler : MonoBehaviour {
	
	string dirPath;

	private static FileHandler instance;
	public static FileHandler Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(FileHandler)) as FileHandler;
			}
			return instance;
		}
	}
	FileHandler() {}

	void Start () {
		// A missing volume key marks a first launch, so defaults are saved and the player is put
		// into one of two rating buckets with even odds.
		if (!PlayerPrefs.HasKey ("volume")) {
			SavePlayerPrefs (true, true, false, true, 1, 0);
			PlayerPrefs.SetInt ("rateOnStart", Random.value<0.5f ? 0 : 1);
		}
		LoadPlayerPrefs ();
	}

	public void SaveNewDataFile () {
		MainScript mainScript = MainScript.Instance;
		SavePlayerPrefs (mainScript.volume, mainScript.goodGraphics, mainScript.showFPS, mainScript.rightHanded, mainScript.unlockedLevels, mainScript.revives);
	}

	private void SavePlayerPrefs (bool volume, bool goodGFX, bool showFPS, bool rightHanded, int levels, int revives) {
		PlayerPrefs.SetInt ("volume", volume ? 1 : 0);
		PlayerPrefs.SetInt ("goodGFX", goodGFX ? 1 : 0);
		PlayerPrefs.SetInt ("showFPS", showFPS ? 1 : 0);
		PlayerPrefs.SetInt ("rightHanded", rightHanded ? 1 : 0);
		PlayerPrefs.SetInt ("levels", levels);
		PlayerPrefs.SetInt ("revives", revives);
		PlayerPrefs.Save ();
	}

	private void LoadPlayerPrefs () {
		// A stored 1 means on. Any other value, including the 0 that a missing key reads as, turns
		// the setting off.
		MainScript.Instance.SetVolume			(PlayerPrefs.GetInt ("volume")			==1);
		MainScript.Instance.SetGraphics			(PlayerPrefs.GetInt ("goodGFX")			==1);
		MainScript.Instance.SetFPS				(PlayerPrefs.GetInt ("showFPS")			==1);
		MainScript.Instance.SetRightHanded		(PlayerPrefs.GetInt ("rightHanded")		==1);
		MainScript.Instance.unlockedLevels = PlayerPrefs.GetInt ("levels");
		MainScript.Instance.SetRevives			(PlayerPrefs.GetInt ("revives"));
	}

	public int[] GetLevelStats (int levelNum) {
		string levelName = "Level"+levelNum;
		// The slots are time, orbs and stars. Time starts at int.MaxValue so that any first result
		// counts as faster, and only the Time key decides whether the stored values are read.
		int[] stats = new int[3] {int.MaxValue, 0, 0};
		if (PlayerPrefs.HasKey (levelName + "Time")) {
			stats[0] = PlayerPrefs.GetInt (levelName + "Time");
			stats[1] = PlayerPrefs.GetInt (levelName + "Orbs");
			stats[2] = PlayerPrefs.GetInt (levelName + "Stars");
		}
		return stats;
	}

	public void SaveLevelStats (int levelNum, int time, int orbs, int stars) {
		string levelName = "Level"+levelNum;
		// Each stat is kept at its own best: lower time, more orbs, more stars. With old 90/5/2
		// and new 100/7/1, only orbs = 7 is stored.
		int[] oldStats = GetLevelStats(levelNum);
		if (time < oldStats[0]) {
			PlayerPrefs.SetInt (levelName + "Time", time);
		}
		if (orbs > oldStats[1]) {
			PlayerPrefs.SetInt (levelName + "Orbs", orbs);
		}
		if (stars > oldStats[2]) {
			PlayerPrefs.SetInt (levelName + "Stars", stars);
		}
		PlayerPrefs.Save ();
	}

	public int GetStarsForLevel (int levelNum) {
		string levelName = "Level"+levelNum;
		if (PlayerPrefs.HasKey (levelName + "Stars")) {
			return PlayerPrefs.GetInt (levelName + "Stars");
		}
		return 0;
	}

	public void AddToPlayTime (int duration) {
		int playTime = (PlayerPrefs.HasKey ("playTime")) ? PlayerPrefs.GetInt("playTime") : 0;
		PlayerPrefs.SetInt ("playTime", playTime + duration);
	}

	public bool CanAskToRate (int deltaTime, bool isStartOfPlay) {
		int playTime = (PlayerPrefs.HasKey ("playTime")) ? PlayerPrefs.GetInt("playTime") : 0;
		int rateTime = (PlayerPrefs.HasKey ("rateTime")) ? PlayerPrefs.GetInt("rateTime") : 0;
		// The prompt is allowed only if the app was never rated, more than deltaTime seconds were
		// played since the last answer, and the start-of-play flag matches the stored bucket. For
		// example, playTime 900 minus rateTime 200 gives 700, which is more than 600.
		return !PlayerPrefs.HasKey("isRated") && playTime - rateTime > deltaTime && isStartOfPlay==RateOnStart ();
	}

	public void SetRatedValue (bool isRated) {
		int playTime = (PlayerPrefs.HasKey ("playTime")) ? PlayerPrefs.GetInt("playTime") : 0;
		// The answer time is stamped even on a decline, so a declined prompt waits for another
		// deltaTime of play.
		PlayerPrefs.SetInt("rateTime", playTime);
		if (isRated) {
			PlayerPrefs.SetInt ("isRated", 1);
		}
	}

	public bool RateOnStart () {
		return PlayerPrefs.GetInt ("rateOnStart")==1;
	}

	private void ParseDataFile (string data) {
		// Expects 'key=value' pairs joined by '+'. Pairs without '=' and unknown keys are skipped,
		// a flag is true only for the exact text 'true', and a non-numeric number throws from
		// int.Parse.
		string[] pairs = data.Split ('+');
		foreach (string pair in pairs) {
			string[] keyPair = pair.Split ('=');
			if (keyPair.Length<2) continue;
			print ("Key: "+keyPair[0]+", Value: "+keyPair[1]);
			switch (keyPair[0]) {
				case "volume"		:MainScript.Instance.SetVolume			(keyPair[1].Equals("true"));	break;
				case "gfx"			:MainScript.Instance.SetGraphics		(keyPair[1].Equals("true"));	break;
				case "fps"			:MainScript.Instance.SetFPS				(keyPair[1].Equals("true"));	break;
				case "righthanded"	:MainScript.Instance.SetRightHanded 	(keyPair[1].Equals("true")); break;
				case "levels"		:MainScript.Instance.unlockedLevels = int.Parse(keyPair [1]);				break;
				case "revives"		:MainScript.Instance.SetRevives(int.Parse(keyPair [1]));					break;
			}
		}
	}

	private void SaveDataFile (FileInfo file, bool volume, bool goodGFX, bool showFPS, bool rightHanded, int levels, int revives) {
		string rawData = string.Empty;
		rawData += "volume="	+(volume	? "true" : "false")	+"+";
		rawData += "gfx="		+(goodGFX	? "true" : "false")	+"+";
		rawData += "fps="		+(showFPS	? "true" : "false")	+"+";
		rawData += "righthanded="+(rightHanded	? "true" : "false")	+"+";

		rawData += "levels="	+levels	+"+";
		rawData += "revives="	+revives;
		print ("SaveDataFile(): "+rawData);
		Save(file, rawData, true);
	}

	private void Save (FileInfo file, string msg, bool overwrite) {
		StreamWriter sw;
		if (!file.Exists) {
			sw = file.CreateText();
		} else if (overwrite) {
			file.Delete();
			sw = file.CreateText();
		} else {
			return;
		}

		sw.Write (EncryptString (msg));
		sw.Close();
	}
	
	private string Load(string path) {
		StreamReader sr = File.OpenText(path);
		string output = sr.ReadToEnd();
		sr.Close();
		return DecryptString (output);
	}

	private string EncryptString (string str) {
		// The key is the sum of the identifier's ASCII bytes, raised by 64 if it is under 64, and
		// noise starts at that sum mod 13. Each byte becomes |byte + key + noise| mod 127, and
		// then noise grows by its own remainder mod 7: noise 9 runs 9, 11, 15, 16, 18, while a
		// noise of 0 or 7 stays fixed.
		string identifier = SystemInfo.deviceUniqueIdentifier;
		int keyValue = 0;
		foreach (byte b in Encoding.ASCII.GetBytes (identifier)) {
			keyValue += b;
		}
		int noise = keyValue % 13;

		if (keyValue<64) {
			keyValue += 64; 
		}

		byte[] bytes = Encoding.ASCII.GetBytes (str);
		for (int i=0; i<bytes.Length; i++) {
			bytes[i] = ToASCII(bytes[i]+keyValue+noise);
			noise += noise%7;
		}

		return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	private string DecryptString (string str) {
		string identifier = SystemInfo.deviceUniqueIdentifier;
		int keyValue = 0;
		foreach (byte b in Encoding.ASCII.GetBytes (identifier)) {
			keyValue += b;
		}
		int noise = keyValue % 13;

		if (keyValue<64) {
			keyValue += 64; 
		}
		
		// Subtracting (2*key) mod 127 makes the key congruent to minus the key mod 127, so adding
		// it cancels the encryption's shift as long as each running sum stays non-negative.
		keyValue -= (2*keyValue)%127;

		byte[] bytes = Encoding.ASCII.GetBytes (str);
		for (int i=0; i<bytes.Length; i++) {
			bytes[i] = ToASCII(bytes[i]+keyValue-noise);
			noise += noise%7;
		}

		return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	private byte ToASCII (int num) {
		return (byte) (Mathf.Abs(num) % 127);
	}
}
