using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a page through the player's command reader, with progress of its own.
static class Play
{
	public static string Run(string page, string commands, int mapLevel = 1)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
		PlayerPrefs.SetInt("UnlockMapLevel", mapLevel);
		var output = new StringWriter();
		Player.Run(page, new StringReader(commands), output);
		return output.ToString();
	}
}
