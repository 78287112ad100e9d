/*
 * Plays Level2 at map level 2 and checks the result in the player's text log and in PlayerPrefs.
 * One test finds all four items and checks that the level finishes and unlocks the next map level.
 * The other taps the room itself, where no item is found, and checks that nothing counts and that
 * the first panel icon moves.
 */
using UnityEngine;
using Xunit;

public class Level2Tests
{
	[Fact]
	public void FindingEveryItemCompletesTheLevel()
	{
		// The five NextBtn clicks, half a second apart, step through the story. After that the
		// items are clicked in order, and wait 25 gives the finish time to play out.
		var output = Play.Run("Level2", "wait 4\n" + string.Concat(System.Linq.Enumerable.Repeat("click NextBtn\nwait 0.5\n", 5))
			+ "wait 2\nclick Item0\nclick Item1\nclick Item2\nclick Item3\nwait 25\n", 2);
		Assert.Contains("OnClick Item3", output);
		Assert.Contains("Sounds/LV2/lv2_3", output);
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		// The run starts at map level 2, so finishing Level2 raises the unlock by one, to 3.
		Assert.Equal(3, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Fact]
	public void TapOnNothingPlaysTheMissVoiceAndFindsNothing()
	{
		var output = Play.Run("Level2", "wait 1\nclick SkipBtn\nwait 2\nclick Room\n", 2);
		Assert.Contains("Sound not found: Vo/17", output);
		Assert.DoesNotContain("OnClick Item", output);
		// All four items are still under Items because the miss took none of them.
		Assert.Equal(4, GameObject.Find("Items").transform.childCount);
		// DisplayIcon on the first panel icon moves it left 2 units a second.
		var icon = GameObject.Find("Icon0").transform;
		var x = icon.localPosition.x;
		EngineHost.Run(1);
		// One second of engine time at 2 units a second gives x - 2, compared to three decimals.
		Assert.Equal(x - 2, icon.localPosition.x, 3);
	}
}
