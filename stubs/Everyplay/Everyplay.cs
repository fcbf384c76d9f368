// Stand-in for the Everyplay recording service: keeps the recording state, settings and metadata, and raises its events.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay {
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
	public static bool LowMemoryDevice { get; private set; }
	public static int TargetFPS { get; private set; }
	static bool recording, paused;
	// How often the recording browser and the sharing dialog were opened.
	public static int ShowCount { get; private set; }
	public static int SharingModalCount { get; private set; }

	static Everyplay() {
		Engine.Resetting += () => {
			RecordingStarted = RecordingStopped = null;
			Metadata.Clear();
			LowMemoryDevice = false;
			TargetFPS = 0;
			recording = paused = false;
			ShowCount = SharingModalCount = 0;
		};
	}

	public static bool IsRecording() => recording;
	public static bool IsPaused() => paused;

	/// <summary>
	/// No frames are captured: starting only sets the flags, clears the metadata and raises
	/// RecordingStarted, where Everyplay records the game's screen.
	/// </summary>
	public static void StartRecording() {
		if (recording) return;
		recording = true;
		paused = false;
		Metadata.Clear();
		RecordingStarted?.Invoke();
	}

	public static void StopRecording() {
		if (!recording) return;
		recording = paused = false;
		RecordingStopped?.Invoke();
	}

	public static void PauseRecording() { if (recording) paused = true; }
	public static void ResumeRecording() { paused = false; }
	public static void SetMetadata(string key, object val) { Metadata[key] = val; }
	public static void SetLowMemoryDevice(bool state) { LowMemoryDevice = state; }
	public static void SetTargetFPS(int fps) { TargetFPS = fps; }
	public static void Show() { ShowCount++; }
	public static void ShowSharingModal() { SharingModalCount++; }
}
