// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no network; ads are ready once initialised and a test picks the outcome.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isInitialized { get; private set; }
		public static bool testMode { get; private set; }
		public static string gameId { get; private set; }
		// Set by tests: zones with no ad to show, and the result the next shown ads report.
		public static readonly HashSet<string> NotReadyZones = new HashSet<string>();
		public static ShowResult NextResult = ShowResult.Finished;
		// Zones whose ad was shown, in order.
		public static readonly List<string> Shown = new List<string>();

		static Advertisement() {
			Engine.Resetting += () => {
				isInitialized = testMode = false;
				gameId = null;
				NotReadyZones.Clear();
				NextResult = ShowResult.Finished;
				Shown.Clear();
			};
		}

		public static bool isSupported =>
			Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

		public static void Initialize(string appId, bool testMode = false) {
			gameId = appId;
			Advertisement.testMode = testMode;
			isInitialized = true;
		}

		public static bool IsReady(string zoneId = null) {
			return isInitialized && !NotReadyZones.Contains(zoneId ?? "");
		}

		public static void Show(string zoneId = null, ShowOptions options = null) {
			if (!IsReady(zoneId)) {
				options?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			Shown.Add(zoneId ?? "");
			options?.resultCallback?.Invoke(NextResult);
		}
	}
}
