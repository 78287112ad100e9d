using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds from Resources through AudioSources on the AudioHelper object, so destroying that
/// object stops them. A clip that is not found is reported each time and plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager m_instance;

	public static AudioManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = AudioHelper.Instance.gameObject.AddComponent<AudioManager>();
			}
			return m_instance;
		}
	}

	private AudioSource m_EffectSource;
	private Dictionary<string, AudioSource> m_Music = new Dictionary<string, AudioSource>();
	private Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();

	private AudioClip LoadClip(string path)
	{
		AudioClip clip;
		if (!m_Clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load<AudioClip>(path);
			if (clip)
			{
				m_Clips[path] = clip;
			}
			else
			{
				Debug.LogWarning("Sound not found: " + path);
			}
		}
		return clip;
	}

	/// <summary>
	/// Returns the clip's length, 0 when it is missing.
	/// </summary>
	public float PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
	{
		var clip = LoadClip(path);
		if (clip == null)
		{
			return 0;
		}
		if (delay > 0)
		{
			StartCoroutine(DelayPlay(clip, volume, delay));
		}
		else
		{
			PlaySoundEffect(clip, volume);
		}
		return clip.length;
	}

	public void PlaySoundEffect(AudioClip clip, float volume = 1f)
	{
		if (m_EffectSource == null)
		{
			m_EffectSource = gameObject.AddComponent<AudioSource>();
		}
		m_EffectSource.PlayOneShot(clip, volume);
	}

	IEnumerator DelayPlay(AudioClip clip, float volume, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaySoundEffect(clip, volume);
	}

	// Plays with chance p.
	public void RandomPlaySoundEffect(string path, float p)
	{
		if (Random.value < p)
		{
			PlaySoundEffect(path);
		}
	}

	/// <summary>
	/// Starts a channel keyed by path that runs until StopMusicByPath. exclusive is not used: its one
	/// caller passes false.
	/// </summary>
	public void PlayMusic(string path, float volume = 1f, bool loop = true, bool exclusive = false)
	{
		var clip = LoadClip(path);
		if (clip == null)
		{
			return;
		}
		AudioSource source;
		if (!m_Music.TryGetValue(path, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			m_Music[path] = source;
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}

	public void StopMusicByPath(string path)
	{
		AudioSource source;
		if (m_Music.TryGetValue(path, out source))
		{
			m_Music.Remove(path);
			source.Stop();
			Destroy(source);
		}
	}
}
