// Stand-in for the Unity engine (UnityEngine): Engine, the host's side (scenes, assets, prefabs, the frame loop, input and reset).
using System;

namespace UnityEngine {
	public static class Engine {
		// Raised at the end of Reset; every stand-in part with static state clears it there.
		internal static event Action Resetting;

		public static void RegisterScene(int buildIndex, Action build) => SceneLoader.builders[buildIndex] = build;

		public static void RegisterAsset(string path, Object asset) {
			if (asset is GameObject || asset is Component) MakePrefab(asset);
			Resources.assets[path] = asset;
		}

		// Marks the object's whole hierarchy as a prefab asset: never woken, no messages, not found, kept across loads.
		public static T MakePrefab<T>(T obj) where T : Object {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.prefab = true;
			return obj;
		}

		// Objects and components made inside wake (Awake, OnEnable) only after it returns, in creation order.
		public static void Build(Action build) {
			Runtime.BeginDefer();
			try { build(); } finally { Runtime.EndDefer(); }
		}

		public static void LoadScene(int buildIndex) => SceneLoader.Load(buildIndex);

		public static void RunFrames(int count) {
			for (int i = 0; i < count; i++) Runtime.Frame();
		}
		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Time.FrameTime - 1e-4));

		public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
		public static void SetPlatform(RuntimePlatform p) => Application.m_platform = p;
		public static void SetSystemLanguage(SystemLanguage l) => Application.m_language = l;
		public static void SetScreen(int width, int height) { Screen.m_width = width; Screen.m_height = height; }

		public static void Reset() {
			Runtime.Clear();
			Scheduler.Clear();
			SceneLoader.Clear();
			Resources.assets.Clear();
			Resources.cache.Clear();
			Time.Reset();
			Input.Clear();
			Application.m_platform = RuntimePlatform.LinuxPlayer;
			Application.m_language = SystemLanguage.English;
			Application.m_loadedLevel = 0;
			Application.targetFrameRate = -1;
			QualitySettings.vSyncCount = 1;
			SetScreen(1280, 720);
			PlayerPrefs.Forget();
			Resetting?.Invoke();
		}
	}
}
