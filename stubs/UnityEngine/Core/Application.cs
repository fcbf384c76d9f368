// Stand-in for the Unity engine (UnityEngine): Application, Time, Screen, QualitySettings, scene loading and UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hugarian = Hungarian
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class AsyncOperation : YieldInstruction {
		internal bool done;
		public bool isDone => done;
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		internal static RuntimePlatform m_platform = RuntimePlatform.LinuxPlayer;
		internal static SystemLanguage m_language = SystemLanguage.English;
		internal static int m_loadedLevel;

		public static RuntimePlatform platform => m_platform;
		public static SystemLanguage systemLanguage => m_language;
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel => m_loadedLevel;
		// GAME_DATA_PATH when set, else a folder in the user's home.
		public static string persistentDataPath {
			get {
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-game") : p;
			}
		}

		public static void LoadLevel(int index) => SceneLoader.Queue(index);
		/// <summary>
		/// This only queues the scene; it is built, and isDone turns true, when the host runs the
		/// queue, not in the background as in Unity.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(int index) => SceneLoader.Queue(index);
	}

	internal static class SceneLoader {
		internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly List<(int index, AsyncOperation op)> queue = new List<(int, AsyncOperation)>();

		internal static void Clear() { builders.Clear(); queue.Clear(); }
		internal static AsyncOperation Queue(int index) {
			var op = new AsyncOperation();
			queue.Add((index, op));
			return op;
		}
		internal static void LoadPending() {
			while (queue.Count > 0) {
				var (index, op) = queue[0];
				queue.RemoveAt(0);
				Load(index);
				op.done = true;
			}
		}
		internal static void Load(int index) {
			if (!builders.TryGetValue(index, out Action build)) {
				Debug.LogError("Scene '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Runtime.UnloadScene();
			Application.m_loadedLevel = index;
			Engine.Build(build);
		}
	}

	public static class Time {
		// Scaled and unscaled seconds since the start, kept in double so waits compare exactly.
		internal static double timeD, unscaledD;
		internal static float m_delta = 1f / 30f, m_unscaledDelta = 1f / 30f;
		internal static int m_frameCount;
		static float m_scale = 1f;

		/// <summary>
		/// Every frame lasts exactly 1/targetFrameRate seconds, or 1/30 without a target, where
		/// Unity measures real frame time.
		/// </summary>
		internal static float FrameTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
		internal static void Reset() {
			timeD = unscaledD = 0; m_frameCount = 0; m_scale = 1f;
			m_delta = m_unscaledDelta = 1f / 30f;
		}
		internal static void Advance() {
			m_unscaledDelta = FrameTime;
			m_delta = m_unscaledDelta * m_scale;
			timeD += m_delta;
			unscaledD += m_unscaledDelta;
			m_frameCount++;
		}

		public static float deltaTime => m_delta;
		public static float unscaledDeltaTime => m_unscaledDelta;
		public static float time => (float)timeD;
		public static int frameCount => m_frameCount;
		public static float timeScale {
			get => m_scale;
			// Values above 100 are accepted here, though Unity rejects them with this same error.
			set { if (value < 0f) Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); else m_scale = value; }
		}
	}

	public static class Screen {
		internal static int m_width = 1280, m_height = 720;
		public static int width => m_width;
		public static int height => m_height;
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; } = 1;
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// Empty, unlike Unity's SceneManager; here scenes load only through Application.
	/// </summary>
	public static class SceneManager { }
}
