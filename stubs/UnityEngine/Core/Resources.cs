// Stand-in for the Unity engine (UnityEngine): Resources.Load (host-registered assets, else text files beside the program), TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, TextAsset> cache = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] extensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			if (assets.TryGetValue(path, out Object a) && a && systemTypeInstance.IsInstanceOfType(a)) return a;
			// Only text assets are read from disk here, and any other type that the host has not
			// registered gives null; Unity loads every kind of asset from its Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			if (cache.TryGetValue(path, out TextAsset t)) return t;
			foreach (string ext in extensions) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (!File.Exists(file)) continue;
				t = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				return cache[path] = t;
			}
			return null;
		}
	}

	public class TextAsset : Object {
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text {
			get {
				var s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public override string ToString() => text;
	}

	public class ScriptableObject : Object { }
}
