using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the music and the sound effects. Kept across scene loads; the volumes are device settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
	const string BGM_VOLUME_KEY = "BGMVolume";
	const string SE_VOLUME_KEY = "SEVolume";

	private static SoundManager _instance = null;
	public static SoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				_instance = go.AddComponent<SoundManager>();
				_instance._bgmSource = go.AddComponent<AudioSource>();
				_instance._bgmSource.loop = true;
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	AudioSource _bgmSource;
	List<AudioSource> _seSources = new List<AudioSource>();
	Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	Sound _curBGM = Sound.None;
	float _bgmVolume = 1f;
	float _seVolume = 1f;

	/// <summary>
	/// Reads the saved volumes and loads the clip of every sound id.
	/// </summary>
	public void LoadSound()
	{
		_bgmVolume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1f);
		_seVolume = PlayerPrefs.GetFloat(SE_VOLUME_KEY, 1f);
		_bgmSource.volume = _bgmVolume;

		foreach (Sound sound in System.Enum.GetValues(typeof(Sound)))
		{
			if (sound != Sound.None)
				GetClip(GetFolder(sound), GetFileName(sound));
		}
	}

	/// <summary> "Sound/BGM/" for music, "Sound/SE/" for effects. </summary>
	static string GetFolder(Sound sound)
	{
		return sound.ToString().StartsWith("BGM") ? "Sound/BGM/" : "Sound/SE/";
	}

	static string GetFileName(Sound sound)
	{
		string name = sound.ToString();
		return name.Substring(name.IndexOf("___") + 3);
	}

	AudioClip GetClip(string folder, string name)
	{
		AudioClip clip = null;
		if (!_clips.TryGetValue(folder + name, out clip))
		{
			clip = Resources.Load<AudioClip>(folder + name);
			_clips.Add(folder + name, clip);
		}
		return clip;
	}

	/// <summary>
	/// Starts the music in a loop; the music already playing is left alone.
	/// </summary>
	public void PlayBGM(Sound sound)
	{
		if (_curBGM == sound && _bgmSource.isPlaying)
			return;

		_curBGM = sound;
		_bgmSource.clip = GetClip(GetFolder(sound), GetFileName(sound));
		_bgmSource.volume = _bgmVolume;
		_bgmSource.Play();
	}

	/// <summary>
	/// An SE_BGOff effect stops the music; ResumeSound starts it again.
	/// </summary>
	public void PlaySE(Sound sound)
	{
		if (sound == Sound.None)
			return;

		if (sound.ToString().StartsWith("SE_BGOff"))
			_bgmSource.Stop();

		PlayClip(GetClip(GetFolder(sound), GetFileName(sound)));
	}

	/// <summary> An effect named by its file under Sound/SE/. </summary>
	public void PlaySE(string name)
	{
		PlayClip(GetClip("Sound/SE/", name));
	}

	public void PlayBattleSE(string folder, string name)
	{
		PlayClip(GetClip(folder, name));
	}

	/// <summary> Lets the player hear the effect volume just chosen. </summary>
	public void PlayCheckSE()
	{
		PlaySE(Sound.SE___UI_PopupOpen);
	}

	/// <summary> Effects play on a free source; a new one is added when all are busy. </summary>
	void PlayClip(AudioClip clip)
	{
		AudioSource source = _seSources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			_seSources.Add(source);
		}
		source.clip = clip;
		source.volume = _seVolume;
		source.Play();
	}

	public void StopAllSE()
	{
		foreach (AudioSource source in _seSources)
			source.Stop();
	}

	/// <summary> Silences music and effects; the music to resume is kept. </summary>
	public void StopSound()
	{
		_bgmSource.Stop();
		StopAllSE();
	}

	/// <summary> Starts the last music again if it is not playing. </summary>
	public void ResumeSound()
	{
		if (_curBGM != Sound.None && !_bgmSource.isPlaying)
			_bgmSource.Play();
	}

	public float GetBGMVolume()
	{
		return _bgmVolume;
	}

	public float GetSEVolume()
	{
		return _seVolume;
	}

	public void SetBGMVolume(float volume)
	{
		_bgmVolume = volume;
		_bgmSource.volume = volume;
	}

	public void SetSEVolume(float volume)
	{
		_seVolume = volume;
	}

	/// <summary> Keeps the volumes chosen in the option popup. </summary>
	public void SaveVolum()
	{
		PlayerPrefs.SetFloat(BGM_VOLUME_KEY, _bgmVolume);
		PlayerPrefs.SetFloat(SE_VOLUME_KEY, _seVolume);
		PlayerPrefs.Save();
	}

	/// <summary> The button sounds of a new popup take the effect volume. </summary>
	public void UpdateButtonSound(GameObject obj)
	{
		AudioSource[] audios = obj.GetComponentsInChildren<AudioSource>(true);
		foreach (AudioSource audio in audios)
			audio.volume = _seVolume;
	}
}
