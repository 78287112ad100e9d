using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Voice lines with subtitles. Instance makes a new object when the old one has been destroyed.
/// </summary>
public class AudioHelper : MonoBehaviour
{
	private static AudioHelper m_instance;

	public static AudioHelper Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new GameObject("[AudioHelper]").AddComponent<AudioHelper>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Plays the voice, sends the text and direction to the bottom text and calls onComplete when
	/// the clip ends, the next frame when there is no clip. Returns the clip's length.
	/// </summary>
	public float PlaySoundEffectWithText(string path, string text, bool direction, Action onComplete)
	{
		var length = AudioManager.Instance.PlaySoundEffect(path);
		if (!string.IsNullOrEmpty(text))
		{
			Messenger.DispatchEvent("EVENT_SHOW_TEXT", text, direction);
		}
		StartCoroutine(CallAfter(length, onComplete));
		return length;
	}

	IEnumerator CallAfter(float delay, Action callBack)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			yield return null;
		}
		callBack();
	}
}
