/*
 * Checks that the CSV decoder keeps quoted commas and drops blank lines, and that a bought run
 * opens Level3 without an "is locked" message and with every fragrance icon unlocked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void CsvKeepsQuotedCommasAndSkipsBlankLines()
	{
		var rows = CSV.Decode("time,file,text\r\n\r\n0.5,Vo/1,\"Hello, \"\"Mia\"\"\"\n");
		// The empty line is skipped, so the header and one data row give 2; the outer quotes are
		// removed and each doubled quote becomes one.
		Assert.Equal(2, rows.Count);
		Assert.Equal(new[] { "0.5", "Vo/1", "Hello, \"Mia\"" }, rows[1]);
	}

	[Fact]
	public void BoughtContentOpensALockedLevelAndUnlocksItsIcons()
	{
		var output = Play.Run("Level3", "wait 1\n", 1, bought: true);
		Assert.DoesNotContain("is locked", output);
		Assert.NotNull(GameObject.Find("CleanupGVC"));
		var icons = Object.FindObjectOfType<CleanupPageManager>().uiController.FragranceIcons;
		Assert.All(icons.GetComponentsInChildren<ToolIconButton>(true), icon => Assert.False(icon.isLock));
	}
}
