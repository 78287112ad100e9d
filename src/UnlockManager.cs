using UnityEngine;

/// <summary>
/// Progress and purchase state in PlayerPrefs. The purchase keys are written only by the store,
/// which is not part of this program.
/// </summary>
public class UnlockManager
{
	public static readonly UnlockManager instance = new UnlockManager();

	public int GetUnlockMapLevel()
	{
		return PlayerPrefs.GetInt("UnlockMapLevel", 1);
	}

	public void SetMapLevel(int level)
	{
		PlayerPrefs.SetInt("UnlockMapLevel", level);
		PlayerPrefs.Save();
	}

	public void SaveLvCompleteCount()
	{
		PlayerPrefs.SetInt("LvCompleteCount", PlayerPrefs.GetInt("LvCompleteCount", 0) + 1);
		PlayerPrefs.Save();
	}

	public bool GetUnlockFullVersion()
	{
		return PlayerPrefs.GetInt("UnlockFullVersion", 0) == 1;
	}

	public bool GetUnlockAllContent()
	{
		return PlayerPrefs.GetInt("UnlockAllContent", 0) == 1;
	}
}
