/*
 * Drives Level1 through Play.Run with scripted taps, drags and waits, then checks the printed
 * trace, objects found by name and saved PlayerPrefs. One run uses all five tools in order and
 * expects the level to finish. The others try tools out of turn, drop a tool away from its targets
 * and take the hinted tool.
 */
using UnityEngine;
using Xunit;

public class Level1Tests
{
	// Three story lines, each next tap starting the following one; then the tool bar slides in.
	const string Story = "wait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 3\n";
	/// <summary>
	/// Taps the bottle, waits 1.5 seconds, drags the bottle's drag handle onto the body, then waits
	/// 8 seconds before any tool is used.
	/// </summary>
	const string Bottle = "click MagicBottleClick\nwait 1.5\ndrag MagicBottleDrag MiaBody\nwait 8\n";

	[Fact]
	public void MakeupWithTheFiveToolsCompletesTheLevel()
	{
		var output = Play.Run("Level1", Story + Bottle
			+ "drag TweezerTool BodyScale0\nwait 3\ndrag TweezerTool BodyScale1\nwait 3\ndrag TweezerTool BodyScale2\nwait 4\n"
			+ "drag LaserTool FaceScale0\nwait 4\ndrag LaserTool FaceScale1\nwait 5\n"
			+ "click OintmentTool\nwait 2\nclick Ointment1\nclick OintmentDoneBtn\nwait 2\ndrag OintmentTool Scar0\nwait 4\ndrag OintmentTool Scar1\nwait 5\n"
			+ "drag ClothTool MiaBody\nwait 5\n");
		Assert.DoesNotContain("not taken", output);
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		Assert.NotNull(GameObject.Find("DoneMia"));
		// After this one finished run the unlocked map level is stored as 2 and the completion
		// count as 1.
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Fact]
	public void ToolUsedBeforeItsTurnDoesNothing()
	{
		// The bottle step is left out, so the laser, ointment and cloth are tried straight after
		// the story, and each must be refused with a message.
		var output = Play.Run("Level1", Story + "drag LaserTool FaceScale0\nclick OintmentTool\ndrag ClothTool MiaBody\nwait 4\n");
		Assert.Contains("LaserTool not taken: it is not enabled", output);
		Assert.Contains("OintmentTool not taken: it is not enabled", output);
		Assert.Contains("ClothTool not taken: it is not enabled", output);
		Assert.NotNull(GameObject.Find("FaceScale0"));
		Assert.Null(GameObject.Find("Scar0"));
		Assert.NotNull(GameObject.Find("FishBody"));
		Assert.False(GameObject.Find("LaserTool").GetComponent<UIToolCompleteCheck>().Complete);
	}

	[Fact]
	public void ToolDroppedAwayFromItsTargetsReturnsAndNothingCounts()
	{
		var output = Play.Run("Level1", Story + Bottle + "drag TweezerTool MiaBody\nwait 2\n");
		Assert.DoesNotContain("not taken", output);
		Assert.DoesNotContain("UI/tweezer", output);
		var tweezer = GameObject.Find("TweezerTool");
		// The dropped tweezer must be back at exactly this world position and still draggable,
		// with no scale removed.
		Assert.Equal(new Vector3(-8.75f, 1.5f, 0), tweezer.transform.position);
		Assert.False(tweezer.GetComponent<UIToolCompleteCheck>().Complete);
		Assert.True(tweezer.GetComponent<UGUIDrag>().enabled);
		for (int i = 0; i < 3; i++)
			Assert.NotNull(GameObject.Find("BodyScale" + i));
	}

	[Fact]
	public void TakingTheHintedToolHidesTheHandTip()
	{
		// The last drag passes an extra 0.1 argument and no wait follows, so the tip must already
		// be gone when the script ends.
		Play.Run("Level1", Story + "click MagicBottleClick\nwait 1.5\ndrag MagicBottleDrag MiaBody 0.1\n");
		Assert.Null(GameObject.Find("HandTip"));
	}
}
