// Stand-in for the Unity Analytics service (UnityEngine.Analytics): custom events are kept in memory for reading.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok, InvalidData, TooManyItems }

	public static class Analytics {
		// Every accepted event: its name and a copy of its data, in the order sent.
		public static readonly List<(string name, Dictionary<string, object> data)> SentEvents = new List<(string, Dictionary<string, object>)>();
		const int MaxParameters = 10;

		static Analytics() {
			Engine.Resetting += SentEvents.Clear;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			if (data.Count > MaxParameters) return AnalyticsResult.TooManyItems;
			SentEvents.Add((customEventName, data));
			return AnalyticsResult.Ok;
		}
	}
}
