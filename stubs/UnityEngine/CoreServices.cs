// Stand-in for the Unity engine (not rebuilt here): Time, Debug, Application, Screen, PlayerPrefs (saved to
// a file), LayerMask and Random. Engine.Step advances the time; Engine.Reset starts these again.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		// Summed in double so that many small frames add up without drifting.
		internal static double s_time;
		internal static float s_deltaTime;

		public static float time {
			get { return (float)s_time; }
		}

		public static float deltaTime {
			get { return s_deltaTime; }
		}
	}

	// Writes to the standard error stream.
	public static class Debug
	{
		public static void Log(object message) {
			System.Console.Error.WriteLine(message);
		}

		public static void Log(object message, Object context) {
			Log(message);
		}

		public static void LogWarning(object message) {
			System.Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context) {
			LogWarning(message);
		}

		public static void LogError(object message) {
			System.Console.Error.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context) {
			LogError(message);
		}
	}

	public static class Application
	{
		internal static string s_loadedLevelName = "";
		internal static bool s_quitRequested;

		public static bool isEditor {
			get { return false; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		public static string loadedLevelName {
			get { return s_loadedLevelName; }
		}

		// The environment variable GAME_DATA_PATH when it is set, else a folder in the temp folder.
		public static string persistentDataPath {
			get {
				string path = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) {
					path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
				}
				return path;
			}
		}

		// At once: every object not kept by DontDestroyOnLoad is destroyed, and the rest are sent
		// OnLevelWasLoaded (level index 0: the stand-in has no build list).
		public static void LoadLevel(string name) {
			s_loadedLevelName = name;
			Engine.EngineLoadLevel();
		}

		// Ends nothing: records that the game asked to quit, for the host to read on Engine.
		public static void Quit() {
			s_quitRequested = true;
		}
	}

	public static class Screen
	{
		internal static bool s_fullScreen;

		public static int width {
			get { return 1024; }
		}

		public static int height {
			get { return 768; }
		}

		public static bool fullScreen {
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}
	}

	// Save writes the values to one file under Application.persistentDataPath, a "key=value" line each;
	// the first use after a start (or an Engine.Reset) reads that file back. A value stored as another
	// type reads as the default.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_values;

		public static float GetFloat(string key, float defaultValue) {
			object value;
			return (Values().TryGetValue(key, out value) && value is float) ? (float)value : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Values()[key] = value;
		}

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values()) {
				lines.Add(pair.Key + "=" + ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
			}
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(FilePath(), lines.ToArray());
		}

		internal static void EngineReset() {
			s_values = null;
		}

		private static string FilePath() {
			return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs");
		}

		private static Dictionary<string, object> Values() {
			if (s_values == null) {
				s_values = new Dictionary<string, object>();
				if (System.IO.File.Exists(FilePath())) {
					foreach (string line in System.IO.File.ReadAllLines(FilePath())) {
						int split = line.LastIndexOf('=');
						float value;
						if (split > 0 && float.TryParse(line.Substring(split + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) {
							s_values[line.Substring(0, split)] = value;
						}
					}
				}
			}
			return s_values;
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) {
			switch (layerName) {
				case "Default":
					return 0;
				case "Ignore Raycast":
					return 2;
				default:
					return -1;
			}
		}
	}

	public static class Random
	{
		private static int s_seed;
		private static System.Random s_random = new System.Random(0);

		public static int seed {
			get { return s_seed; }
			set {
				s_seed = value;
				s_random = new System.Random(value);
			}
		}

		public static float value {
			get { return (float)s_random.NextDouble(); }
		}

		public static float Range(float min, float max) {
			return min + (float)s_random.NextDouble() * (max - min);
		}

		// The maximum is excluded; min when the range is empty.
		public static int Range(int min, int max) {
			return (max > min) ? s_random.Next(min, max) : min;
		}
	}
}
