using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every page manager: the page's shared effects, the scene lock, the finger tip and the
/// random voice lines.
/// </summary>
public class GamePageManager : BasePageManager
{
	public static GamePageManager gamePageInstance;

	public ParticleSystem quanpingParticle;
	public ParticleSystem quanpingsmallParticle;
	public ParticleSystem levelfinishParticle;

	public GameObject fingerTip;
	// Voice paths PlayRandomSound picks from; SetSounds replaces them.
	public string[] randomSounds;

	protected override IEnumerator Start()
	{
		gamePageInstance = this;
		return base.Start();
	}

	/// <summary>
	/// "LevelN" opens when the saved map level has reached N, or when the full version or all
	/// content is bought; otherwise the level stays locked and onStart is not called.
	/// </summary>
	protected void ShowSceneLock(string levelName, Action onStart)
	{
		var level = int.Parse(levelName.Substring("Level".Length));
		var unlock = UnlockManager.instance;
		if (unlock.GetUnlockMapLevel() >= level || unlock.GetUnlockFullVersion() || unlock.GetUnlockAllContent())
		{
			onStart();
		}
		else
		{
			Debug.Log(levelName + " is locked");
		}
	}

	public void ShowFingerTip()
	{
		fingerTip.SetActive(true);
	}

	public void HideFingerTip()
	{
		fingerTip.SetActive(false);
	}

	public void SetSounds(string[] soundPaths)
	{
		randomSounds = soundPaths;
	}

	// Delayed so the line follows the effect sound the caller has just played.
	public void PlayRandomSound()
	{
		PlayRandom(0.5f);
	}

	public void PlayRandomSoundImmediately()
	{
		PlayRandom(0);
	}

	private void PlayRandom(float delay)
	{
		if (randomSounds != null && randomSounds.Length > 0)
		{
			AudioManager.Instance.PlaySoundEffect(randomSounds[UnityEngine.Random.Range(0, randomSounds.Length)], 1f, delay);
		}
	}
}
