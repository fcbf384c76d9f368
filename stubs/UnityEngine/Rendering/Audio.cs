// Stand-in for the Unity engine (UnityEngine): audio clips and sources; nothing is heard, plays are recorded and timed by the clip length.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		int m_samples, m_channels, m_frequency;
		AudioClip() { }
		// The host's way to make a (silent) clip, with Unity's signature.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
			if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
			return new AudioClip { name = name, m_samples = lengthSamples, m_channels = channels, m_frequency = frequency };
		}
		public float length => (float)m_samples / m_frequency;
	}

	public sealed class AudioSource : Behaviour {
		float m_volume = 1f, m_lastOneShotVolume;
		double m_playEnd = -1, m_oneShotEnd = -1;
		bool m_playing;
		AudioClip m_lastOneShot;
		int m_oneShots, m_plays;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }

		// Sound runs on unscaled time; a source plays while active and enabled, until its clip (or a one-shot) has run out, or forever when looping.
		public bool isPlaying => isActiveAndEnabled && (m_playing && (loop || Time.unscaledD < m_playEnd) || Time.unscaledD < m_oneShotEnd);

		public void Play() {
			if (clip == null || !isActiveAndEnabled) return;
			m_playing = true;
			m_playEnd = Time.unscaledD + clip.length;
			m_plays++;
		}
		public void Stop() { m_playing = false; m_playEnd = m_oneShotEnd = -1; }
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null || !isActiveAndEnabled) return;
			m_oneShotEnd = Math.Max(m_oneShotEnd, Time.unscaledD + clip.length);
			m_lastOneShot = clip;
			m_lastOneShotVolume = volumeScale * m_volume;
			m_oneShots++;
		}
		void OnDisable() => Stop();

		// What a run can read back: Play calls that started the clip, one-shots played, the last one-shot and its volume.
		public int playCount => m_plays;
		public int oneShotCount => m_oneShots;
		public AudioClip lastOneShot => m_lastOneShot;
	}
}
