/*
 * Runs the four-page story and checks that it ends on the map. One test lets it play to the end
 * and checks the page order and the last voice line. The other drives a Player directly, command
 * by command, so the page materials can be read between steps. It checks that textures are swapped
 * during the story and put back when Skip leaves the page.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StoryPageTests
{
	[Fact]
	public void StoryPlaysItsFourPagesThenLoadsTheMap()
	{
		// 125 s is enough for all four pages to play and the map to load.
		var output = Play.Run("StoryPage", "wait 125");
		Assert.Equal(4, Regex.Matches(output, "spine animation").Count);
		Assert.True(output.IndexOf("time line: 30 Vo/story4_3") < output.IndexOf("scene MapPage loaded"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SkipLoadsTheMapAtOnceAndLeavingPutsTheTexturesBack()
	{
		// A fresh prefs file is set up here, as Play.Run would do, but the Player is kept so it
		// can be driven step by step.
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
		var output = new StringWriter();
		var player = new Player(output);
		player.Load("StoryPage");
		var pm = UnityEngine.Object.FindObjectOfType<StoryPageManager>();
		var mats = new[] { pm.page1Mat1, pm.page1Mat2, pm.page2Mat, pm.page3Mat, pm.page4Mat };
		// The textures are saved before playback so they can be compared after leaving.
		var originals = mats.Select(m => m.mainTexture).ToArray();
		// By 48 s, pages 1 and 2 have swapped in their own textures.
		player.Execute("wait 48");
		Assert.NotSame(originals[0], pm.page1Mat1.mainTexture);
		Assert.NotSame(originals[2], pm.page2Mat.mainTexture);
		player.Execute("click BtnSkip");
		player.Execute("wait 0.7");
		// The full log is passed as the failure message.
		Assert.True(output.ToString().Contains("scene MapPage loaded"), output.ToString());
		Assert.Null(GameObject.Find("BtnSkip"));
		// After the map loads, every material holds its original texture again.
		Assert.Equal(originals, mats.Select(m => m.mainTexture).ToArray());
	}
}
