// Engine stand-in: the engine's static services (time, screen, input, settings, logging) and small types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f;
		public static float time;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Always 0.02 seconds scaled by timeScale in this stub, whereas Unity reports the real
		/// length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
	}

	public static class Screen {
		public static int width = 1300, height = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Application {
		/// <summary>
		/// Always true in this stub, while Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName = "";
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.quitRequested = true; Console.WriteLine("Application.Quit"); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class RenderSettings {
		public static bool fog;
		public static float fogDensity;
		public static Color fogColor, ambientLight;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	// Kept in a plain text file of key=value lines, named by PLAYER_PREFS_PATH.
	public static class PlayerPrefs {
		/// <summary>
		/// Holds only ints in this stub, whereas Unity's PlayerPrefs also stores floats and
		/// strings.
		/// </summary>
		internal static Dictionary<string, int> values;
		static string Path { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS_PATH") ?? "playerprefs.txt"; } }
		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int>();
					if (File.Exists(Path))
						foreach (string line in File.ReadAllLines(Path)) {
							int i = line.LastIndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
						}
				}
				return values;
			}
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void Save() {
			if (values != null) File.WriteAllLines(Path, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum KeyCode { None, Escape, Space }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		internal static bool held, wasHeld;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static List<Touch> touches = new List<Touch>();

		/// <summary>
		/// Only button 0 is tracked in this stub, so the right and middle buttons always read
		/// false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void EndFrame() { wasHeld = held; keys.Clear(); }
		internal static void Clear() { held = wasHeld = false; keys.Clear(); touches.Clear(); mousePosition = acceleration = Vector3.zero; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class MissingReferenceException : Exception { }
}
