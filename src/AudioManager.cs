using UnityEngine;

/// <summary>
/// Plays sound effects and music. The first instance is kept across scenes; later copies destroy
/// themselves. Effects play only while the SFX setting is 1, music only while the Music setting is 1.
/// </summary>
public class AudioManager : MonoBehaviour {

	public static AudioManager instance;

	public AudioSource _soundSource;
	public AudioSource _musicSource;

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (_soundSource == null)
			_soundSource = gameObject.AddComponent<AudioSource>();
		if (_musicSource == null || _musicSource == _soundSource)
			_musicSource = gameObject.AddComponent<AudioSource>();
	}

	public void PlaySound (AudioClip clip) {
		if (clip != null && Settings.getSoundFXPref() == 1) {
			_soundSource.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// The clip already playing is left running, so a scene reload does not restart its song.
	/// </summary>
	public void PlayMusic (AudioClip clip, float volume = 1f, bool loop = true) {
		if (Settings.getMusicPref() != 1) {
			_musicSource.Stop();
			return;
		}
		_musicSource.volume = volume;
		_musicSource.loop = loop;
		if (_musicSource.clip == clip && _musicSource.isPlaying)
			return;
		_musicSource.clip = clip;
		_musicSource.Play();
	}

	public void StopMusic () {
		_musicSource.Stop();
	}
}
