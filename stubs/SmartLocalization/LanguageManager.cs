// Replacement for the SmartLocalization library: languages read from the shipped Resources/Localization files (key=value lines).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization {
	public class SmartCultureInfo {
		public string languageCode, englishName, nativeName;
		public bool isRightToLeft;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft) {
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
			this.isRightToLeft = isRightToLeft;
		}
	}

	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	// The cultures are listed in Resources/Localization/Languages.txt ("code|English name|native
	// name" lines); each culture's texts are in Resources/Localization/<code>.txt.
	public class LanguageManager : MonoBehaviour {
		const string Folder = "Localization/";
		static LanguageManager instance;
		public event ChangeLanguageEventHandler OnChangeLanguage;
		public string defaultLanguage = "en-US";
		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }
		List<SmartCultureInfo> cultures;
		Dictionary<string, string> texts = new Dictionary<string, string>();
		readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		static LanguageManager() {
			Engine.Resetting += () => instance = null;
		}

		public static bool HasInstance => instance != null;

		public static LanguageManager Instance {
			get {
				if (instance == null) {
					var go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
					instance.Load();
				}
				return instance;
			}
		}

		void Load() {
			cultures = new List<SmartCultureInfo>();
			var manifest = Resources.Load<TextAsset>(Folder + "Languages");
			if (manifest == null) throw new InvalidOperationException("The language list Resources/" + Folder + "Languages.txt is missing.");
			foreach (var line in manifest.text.Split('\n')) {
				var parts = line.Trim().Split('|');
				if (parts.Length >= 3) cultures.Add(new SmartCultureInfo(parts[0], parts[1], parts[2], parts.Length > 3 && parts[3] == "rtl"));
			}
			var first = Find(defaultLanguage) ?? (cultures.Count > 0 ? cultures[0] : null);
			if (first != null) Read(first);
		}

		SmartCultureInfo Find(string code) => cultures.Find(c => c.languageCode == code);

		void Read(SmartCultureInfo culture) {
			var file = Resources.Load<TextAsset>(Folder + culture.languageCode);
			if (file == null) throw new InvalidOperationException("The language file Resources/" + Folder + culture.languageCode + ".txt is missing.");
			var read = new Dictionary<string, string>();
			foreach (var raw in file.text.Split('\n')) {
				var line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				if (line.StartsWith("#") || eq <= 0) continue;
				read[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			texts = read;
			textures.Clear();
			CurrentlyLoadedCulture = culture;
		}

		public List<SmartCultureInfo> GetSupportedLanguages() => new List<SmartCultureInfo>(cultures);

		// The supported culture of the system's language (Application.systemLanguage), else null.
		public SmartCultureInfo GetSupportedSystemLanguage() {
			string language = Application.systemLanguage.ToString();
			return cultures.Find(c => c.englishName == language || c.englishName.StartsWith(language + " "));
		}

		public string GetSupportedSystemLanguageCode() => GetSupportedSystemLanguage()?.languageCode;

		public void ChangeLanguage(string languageCode) {
			var culture = Find(languageCode);
			if (culture == null) {
				Debug.LogError("SmartLocalization: the language " + languageCode + " is not supported");
				return;
			}
			Read(culture);
			OnChangeLanguage?.Invoke(this);
		}

		public string GetTextValue(string key) {
			if (key != null && texts.TryGetValue(key, out var value)) return value;
			Debug.LogError("SmartLocalization: no text for the key " + key + " in " + CurrentlyLoadedCulture?.languageCode);
			return null;
		}

		// The texture registered under Localization/<code>/Textures/<key>; without art, a blank placeholder.
		public Texture GetTexture(string key) {
			if (textures.TryGetValue(key, out var texture)) return texture;
			texture = Resources.Load<Texture2D>(Folder + CurrentlyLoadedCulture?.languageCode + "/Textures/" + key)
				?? new Texture2D(PlaceholderSize, PlaceholderSize) { name = key };
			return textures[key] = texture;
		}

		// Large enough for a sprite rect cut from any usual piece of UI art.
		const int PlaceholderSize = 1024;
	}
}
