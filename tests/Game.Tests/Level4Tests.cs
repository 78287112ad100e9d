/*
 * Plays Level4 at map level 4. Each run starts with the three-line Story and, in most tests,
 * washes the dish with Soap then Brush. The longest test makes all the foods, serves them and
 * checks the finish. The other tests each check one rule: the pizza's final placement, the order
 * in which dishes may be served, that a menu with only a sticker counts, and that a repeated Done
 * tap counts once.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Level4Tests
{
	/// <summary>
	/// Three NextBtn clicks a second apart, then 4 s for the kitchen to come up.
	/// </summary>
	const string Story = "wait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 4\n";
	// The dish, the cupcake, the pizza and the salad, then the menu, its tool dragged again while its popup is up.
	const string Tasks = "drag Soap Dish\ndrag Brush Dish\nwait 3\ndrag CupcakeTool CupcakeSpot\nwait 1\n"
		+ "drag BatterBowl CupcakeBake\nwait 3\ndrag CupcakeTray OvenPan\nwait 14\nclick cream_2\nclick CupcakeDoneBtn\nwait 7\n"
		+ "drag PizzaTool PizzaSpot\nwait 1\ndrag PizzaDough TrayPizza\nwait 2\ndrag PizzaTray PizzaOvenSlot\nwait 13\n"
		+ "drag SaladTool SaladSpot\nwait 1\ndrag Knife cuke_cut\nwait 2\ndrag Cuke Bowl\nwait 2\ndrag Knife tomato_cut\nwait 2\n"
		+ "drag Tomato Bowl\nwait 1.5\ndrag Dressing Bowl\nwait 3\ndrag Spoon Bowl\nwait 5\ndrag MenuTool Menu\nwait 0.5\n"
		+ "drag MenuTool Menu\nwait 1\nclick Pattern_1\nclick MenuDoneBtn\nwait 1\nclick Pattern_2\nclick MenuDoneBtn\nwait 7\n";

	[Fact]
	public void TheFiveFoodsServedCompleteTheLevel()
	{
		// OvenBtn is clicked before the tasks so the kitchen oven's state can be checked at the
		// end. Serving follows the tasks in the order pizza, salad, then a cupcake to each plate,
		// with waits between drops.
		var output = Play.Run("Level4", Story + "click OvenBtn\n" + Tasks + "drag Pizza BoyPlate\nwait 2\n"
			+ "drag Salad GirlPlate\nwait 2\ndrag Cupcake BoyPlate\nwait 3\ndrag Cupcake GirlPlate\nwait 5\n", 4);
		// While the menu popup is up, the tool behind it takes no drag: one popup, one finish.
		Assert.Contains("MenuTool not taken: a popup is over it", output);
		// The menu popup is shown once, even though MenuTool was dragged twice and MenuDoneBtn was
		// clicked twice.
		Assert.Single(Regex.Matches(output, "MakeMenuPopup\\(Clone\\) shown"));
		// The count reaches 5 exactly once: four foods plus the menu, with no repeat from the
		// second Done.
		Assert.Single(Regex.Matches(output, "doneCount: 5"));
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		// Starting from 4, finishing raises the unlock to 5.
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
		// The kitchen oven's button opened the door on touch, then closed it and set the oven working.
		Assert.Equal("work", GameObject.Find("KitchenOven").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
	}

	[Fact]
	public void ThePizzaJumpsIntoTheOvenSlot()
	{
		// The run stops 2 s after the tray is dropped on the oven slot.
		Play.Run("Level4", Story + "drag Soap Dish\ndrag Brush Dish\nwait 3\ndrag PizzaTool PizzaSpot\nwait 1\n"
			+ "drag PizzaDough TrayPizza\nwait 2\ndrag PizzaTray PizzaOvenSlot\nwait 2\n", 4);
		var pizza = GameObject.Find("TrayPizza").transform;
		Assert.Equal(GameObject.Find("PizzaOvenSlot").transform, pizza.parent);
		// The pizza sits under the slot with a local offset of (-0.3, 0, 0).
		Assert.Equal(new Vector3(-0.3f, 0, 0), pizza.localPosition);
	}

	[Fact]
	public void ADishDroppedOutOfTurnIsIgnored()
	{
		// After every task, the salad and a cupcake are dropped before the pizza, whose turn comes
		// first.
		Play.Run("Level4", Story + Tasks + "drag Salad GirlPlate\ndrag Cupcake BoyPlate\nwait 1\ndrag Pizza BoyPlate\nwait 1\n", 4);
		var girl = GameObject.Find("GirlPlate").transform;
		var boy = GameObject.Find("BoyPlate").transform;
		Assert.NotEqual(girl, GameObject.Find("Salad").transform.parent);
		Assert.NotEqual(boy, GameObject.Find("Cupcake").transform.parent);
		// The rejected salad returns to x -5.
		Assert.Equal(-5, GameObject.Find("Salad").transform.position.x, 3);
		// The pizza, whose turn it was, is still taken.
		Assert.Equal(boy, GameObject.Find("Pizza").transform.parent);
	}

	[Fact]
	public void AMenuWithOnlyAStickerIsHandedToTheTable()
	{
		// The dish and a menu that has only one sticker and no pattern make two tasks done.
		var output = Play.Run("Level4", Story + "drag Soap Dish\ndrag Brush Dish\nwait 3\ndrag MenuTool Menu\nwait 1\n"
			+ "drag Sticker1 MenuPaint\nclick MenuDoneBtn\nwait 2\n", 4);
		Assert.Contains("doneCount: 2", output);
		// The sticker from the menu appears as the single child of TableMenuStickers.
		Assert.Equal(1, GameObject.Find("TableMenuStickers").transform.childCount);
	}

	[Fact]
	public void TheCupcakesDoneTappedTwiceCountsOnce()
	{
		// CupcakeDoneBtn is clicked twice in a row with no wait between the clicks.
		var output = Play.Run("Level4", Story + "drag Soap Dish\ndrag Brush Dish\nwait 3\ndrag CupcakeTool CupcakeSpot\nwait 1\n"
			+ "drag BatterBowl CupcakeBake\nwait 3\ndrag CupcakeTray OvenPan\nwait 14\nclick cream_2\nclick CupcakeDoneBtn\n"
			+ "click CupcakeDoneBtn\nwait 7\n", 4);
		Assert.Single(Regex.Matches(output, "doneCount: 2"));
		// The second Done tap must not reach a third count.
		Assert.DoesNotMatch("doneCount: 3", output);
	}
}
