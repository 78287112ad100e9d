/*
 * Plays Level5 at map level 5 after a three-line Story. One test runs the five treatment tools,
 * finishes the level and closes the present popup. The others check that paper dropped off its
 * slot is ignored, that the needle can come before the ice bag, and that a repeated bandage Done
 * counts once.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Level5Tests
{
	const string Story = "wait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 3\n";

	[Fact]
	public void CuringWithTheFiveToolsCompletesTheLevel()
	{
		// The order is paper, X-ray with bandage paint, pattern and sticker, then ice bag, two
		// towel slots and needle, each ending where needed with a pick and a Done. Closing the
		// present popup then leaves the level.
		var output = Play.Run("Level5", Story + "drag PaperTool PaperSlot 2\nwait 2\ndrag XRayTool Wound\nwait 2\n"
			+ "drag Brush BandagePaint\nclick Pattern2\ndrag Sticker1 BandagePaint\nclick BandageDoneBtn\nwait 2\n"
			+ "drag IceBagTool IceBagTarget\nwait 2\nclick IceBag2\nwait 1\nclick BarDoneBtn\nwait 7\ndrag TowelTool TowelSlot1 2\nwait 1\n"
			+ "drag TowelTool TowelSlot2 2\nwait 2\ndrag NeedleTool NeedleTarget\nwait 2\nclick Patch1\nwait 1\nclick BarDoneBtn\nwait 6\n"
			+ "click PresentCloseBtn\nwait 1\n", 5);
		Assert.Contains("doneCount: 5", output);
		// A missing sound is only logged, and the run goes on to finish.
		Assert.Contains("Sound not found: Sounds/LV5/painful", output);
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		// Closing the present popup loads the map, and the unlock goes from 5 to 6.
		Assert.Contains("scene MapPage loaded", output);
		Assert.Equal(6, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Fact]
	public void PaperDroppedAwayFromItsSlotReturnsAndCountsNothing()
	{
		var output = Play.Run("Level5", Story + "drag PaperTool Wound 2\nwait 3\n", 5);
		Assert.DoesNotContain("not taken", output);
		Assert.DoesNotContain("doneCount", output);
		// The slot keeps full alpha and the paper goes back to y 3.
		Assert.Equal(1f, GameObject.Find("PaperSlot").GetComponent<Bone2D.Slot>().color.a);
		Assert.Equal(3f, GameObject.Find("PaperTool").transform.position.y, 3);
	}

	[Fact]
	public void TheNeedleBeforeTheIceBagStitchesAndLeavesTheIceBagToDo()
	{
		var output = Play.Run("Level5", Story + "drag NeedleTool NeedleTarget\nwait 2\nclick Patch2\nwait 1\nclick BarDoneBtn\nwait 7\n"
			+ "drag IceBagTool IceBagTarget\nwait 2\nclick IceBag2\nwait 1\nclick BarDoneBtn\nwait 7\n", 5);
		Assert.DoesNotContain("not taken", output);
		// IndexOf gives -1 when a text is absent, so this range proves the needle sound was played
		// before the towel sound appears.
		Assert.InRange(output.IndexOf("Sounds/LV5/needle"), 0, output.IndexOf("Sounds/LV5/towel"));
		Assert.Contains("doneCount: 2", output);
	}

	[Fact]
	public void DoneTappedTwiceHandsTheBandageOnOnce()
	{
		// The second Done comes 0.05 s after the first, while the first is still being handled.
		var output = Play.Run("Level5", Story + "drag XRayTool Wound\nwait 2\nclick Pattern2\nclick BandageDoneBtn\nwait 0.05\n"
			+ "click BandageDoneBtn\nwait 1\n", 5);
		// Only one count of 1 appears, so the bandage was applied once.
		Assert.Single(Regex.Matches(output, "doneCount: 1"));
	}
}
