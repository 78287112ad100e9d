using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a page through the player's command reader, with progress of its own.
static class Play
{
	// bought: the store's purchase state, which only a test sets.
	public static string Run(string page, string commands, int mapLevel = 1, bool bought = false)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
		PlayerPrefs.SetInt("UnlockMapLevel", mapLevel);
		if (bought) {
			PlayerPrefs.SetInt("UnlockFullVersion", 1);
			PlayerPrefs.SetInt("UnlockAllContent", 1);
		}
		var output = new StringWriter();
		Player.Run(page, new StringReader(commands), output);
		return output.ToString();
	}
}
