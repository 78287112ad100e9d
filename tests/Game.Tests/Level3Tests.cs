/*
 * Plays Level3 at the map levels the tests give it and reads the player's log and PlayerPrefs.
 * Each test starts with the shared Story script, which walks the ten story lines. The tests check
 * that using the five cleaning tools on their targets finishes the level, that a tool dropped
 * elsewhere counts for nothing, and that below map level 3 the level refuses to start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Level3Tests
{
	// Ten lines; after the eighth the lab scene plays for 13.5 s before Mia speaks.
	static readonly string Story = "wait 1\n" + string.Concat(Enumerable.Repeat("click NextBtn\nwait 1\n", 8))
		+ "wait 14\nclick NextBtn\nwait 1\nclick NextBtn\nwait 4\n";

	[Fact]
	public void CleaningWithTheFiveToolsCompletesTheLevel()
	{
		// The tools come in this order: extinguisher, towel on three spots, blower, fragrance with
		// a pick and Done, broom on two dusts, then bottle on two glasses. The waits let each
		// step's animation finish before the next drag.
		var output = Play.Run("Level3", Story + "drag Extinguisher Fire\ndrag Towel Spot1\nwait 1\ndrag Towel Spot2\nwait 1\n"
			+ "drag Towel Spot3\ndrag Blower TableDust\nwait 1.5\ndrag Fragrance FragranceTarget\nwait 2.5\nclick Fragrance1\n"
			+ "wait 1\nclick FragranceDoneBtn\nwait 2\ndrag Broom Dust1 3\nwait 1\ndrag Broom Dust2 3\nwait 1\n"
			+ "drag Bottle Glass1\nwait 1\ndrag Bottle Glass2\nwait 5\n", 3);
		Assert.Contains("doneCount: 5", output);
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		// Starting from 3, finishing raises the unlock to 4.
		Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
		// The fragrance hint went when the fragrance was taken.
		Assert.Null(GameObject.Find("HandTip"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Fact]
	public void ToolDroppedAwayFromItsTargetsReturnsAndNothingCounts()
	{
		// Mia is not a target for any tool, so this drop must be rejected.
		var output = Play.Run("Level3", Story + "drag Extinguisher Mia\nwait 3\n", 3);
		Assert.DoesNotContain("doneCount", output);
		var ext = GameObject.Find("Extinguisher").transform;
		// After being rejected, the extinguisher is back at x equal to the towel's x and at y 3.
		Assert.Equal(GameObject.Find("Towel").transform.position.x, ext.position.x, 3);
		Assert.Equal(3, ext.position.y, 3);
		// The fat came on with the experiment's boom and is untouched.
		Assert.Equal(40, GameObject.Find("Fat").GetComponent<ParticleSystem>().main.maxParticles);
	}

	[Fact]
	public void BelowMapLevelThreeTheLevelStaysLocked()
	{
		// Map level 2 is below the level's requirement of 3.
		var output = Play.Run("Level3", Story, 2);
		Assert.Contains("Level3 is locked", output);
		Assert.DoesNotContain("index: 1", output);
		// CleanupGVC is never built, and the unlock stays at the value that was set.
		Assert.Null(GameObject.Find("CleanupGVC"));
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
	}
}
