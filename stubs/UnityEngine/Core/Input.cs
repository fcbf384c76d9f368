// Stand-in for the Unity engine (UnityEngine): keyboard Input from key states the host sets, and KeyCode.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		internal static void Set(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		internal static void Clear() { held.Clear(); now.Clear(); before.Clear(); }
		// Called at the start of each frame: the host's key states become this frame's, edges against the last frame.
		internal static void NextFrame() {
			before = now;
			now = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
	}
}
