// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, written through to one file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		// One "type<TAB>key<TAB>value" line per key; type is i (int), f (float) or s (string); \ tab and line breaks escaped.
		static Dictionary<string, (char type, string value)> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		internal static void Forget() => prefs = null;

		static Dictionary<string, (char type, string value)> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, (char type, string value)>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] p = line.Split('\t');
						if (p.Length == 3 && p[0].Length == 1) prefs[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
					}
				return prefs;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static void Put(string key, char type, string value) {
			// Each Set writes the whole file at once; Unity keeps changes in memory until Save or
			// quit.
			Prefs[key] = (type, value);
			Save();
		}
		static string Get(string key, char type) => Prefs.TryGetValue(key, out var v) && v.type == type ? v.value : null;

		public static void SetInt(string key, int value) => Put(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Put(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Put(key, 's', value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
		/// <summary>
		/// Unity also has GetFloat with a default value; here a missing key always gives 0.
		/// </summary>
		public static float GetFloat(string key) => float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save() {
			var b = new StringBuilder();
			foreach (var kv in Prefs) b.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, b.ToString());
		}
	}
}
