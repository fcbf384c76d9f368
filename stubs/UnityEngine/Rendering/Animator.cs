// Stand-in for the Unity engine (UnityEngine): Animator, which records the state it was told to play (no clips run).
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		int m_state, m_plays;

		// FNV-1a over the UTF-16 code units: stable across runs; the name is remembered so a state played by hash can be read back by name.
		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
			lock (names) names[(int)h] = name ?? "";
			return (int)h;
		}

		public void Play(string stateName) => Play(StringToHash(stateName));
		public void Play(int stateNameHash) { m_state = stateNameHash; m_plays++; }

		// Name of the state last played, when known, and how many Play calls were made.
		public string currentState { get { lock (names) return names.TryGetValue(m_state, out string n) ? n : null; } }
		public int playCount => m_plays;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_state, currentState);
	}

	public struct AnimatorStateInfo {
		readonly int m_short, m_full;
		internal AnimatorStateInfo(int shortHash, string name) {
			m_short = shortHash;
			m_full = name != null ? Animator.StringToHash("Base Layer." + name) : shortHash;
		}
		// Matches the state's short name or its "Base Layer." path.
		public bool IsName(string name) {
			int h = Animator.StringToHash(name);
			return h == m_short || h == m_full;
		}
	}
}
