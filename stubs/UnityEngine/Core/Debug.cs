// Stand-in for the Unity engine (UnityEngine): Debug logging (one line each to standard error, also raised as Application.logMessageReceived).
using System;

namespace UnityEngine {
	public static class Debug {
		static void Write(string prefix, object message, string stack, LogType type) {
			string text = message?.ToString() ?? "Null";
			Console.Error.WriteLine(prefix + text.Replace("\r\n", " ").Replace('\n', ' '));
			Application.RaiseLog(text, stack, type);
		}

		public static void Log(object message) => Write("", message, "", LogType.Log);
		public static void LogWarning(object message) => Write("Warning: ", message, "", LogType.Warning);
		public static void LogError(object message) => Write("Error: ", message, "", LogType.Error);
		public static void LogException(Exception exception) {
			string at = exception.StackTrace?.Split('\n')[0].Trim() ?? "";
			Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (at.Length > 0 ? " (" + at + ")" : ""), exception.StackTrace ?? "", LogType.Exception);
		}

		// Lines drawn in the editor's scene view; there is no view here.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
