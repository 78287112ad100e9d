using UnityEngine;
using Xunit;

public class Level4Tests
{
	const string Story = "wait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 1\nclick NextBtn\nwait 4\n";
	// The dish, the menu, the salad, the pizza and the cupcake, then the wait for the menu to leave.
	const string Tasks = "drag Soap Dish\ndrag Brush Dish\nwait 3\ndrag MenuTool Menu\nwait 1\ndrag MenuBrush MenuPaint\n"
		+ "click Pattern_2\ndrag Sticker1 MenuPaint\nclick MenuDoneBtn\nwait 1\ndrag SaladTool SaladSpot\nwait 1\n"
		+ "drag Knife cuke_cut\nwait 2\ndrag Cuke Bowl\nwait 2\ndrag Knife tomato_cut\nwait 2\ndrag Tomato Bowl\nwait 1.5\n"
		+ "drag Dressing Bowl\nwait 3\ndrag Spoon Bowl\nwait 5\ndrag PizzaTool PizzaSpot\nwait 1\ndrag PizzaDough TrayPizza\n"
		+ "wait 2\ndrag PizzaTray PizzaOvenSlot\nwait 13\ndrag CupcakeTool CupcakeSpot\nwait 1\ndrag BatterBowl CupcakeBake\n"
		+ "wait 3\ndrag CupcakeTray OvenPan\nwait 14\nclick cream_2\nclick CupcakeDoneBtn\nwait 7\n";

	[Fact]
	public void TheFiveFoodsServedCompleteTheLevel()
	{
		var output = Play.Run("Level4", Story + "click OvenBtn\n" + Tasks + "drag Pizza BoyPlate\nwait 2\n"
			+ "drag Salad GirlPlate\nwait 2\ndrag Cupcake BoyPlate\nwait 3\ndrag Cupcake GirlPlate\nwait 5\n", 4);
		Assert.Contains("doneCount: 5", output);
		Assert.Contains("popup PresentPopup(Clone) shown", output);
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
		// The kitchen oven's button opened the door on touch, then closed it and set the oven working.
		Assert.Equal("work", GameObject.Find("KitchenOven").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
	}

	[Fact]
	public void ADishDroppedOutOfTurnIsIgnored()
	{
		Play.Run("Level4", Story + Tasks + "drag Salad GirlPlate\ndrag Cupcake BoyPlate\nwait 1\ndrag Pizza BoyPlate\nwait 1\n", 4);
		var girl = GameObject.Find("GirlPlate").transform;
		var boy = GameObject.Find("BoyPlate").transform;
		Assert.NotEqual(girl, GameObject.Find("Salad").transform.parent);
		Assert.NotEqual(boy, GameObject.Find("Cupcake").transform.parent);
		Assert.Equal(-5, GameObject.Find("Salad").transform.position.x, 3);
		// The pizza, whose turn it was, is still taken.
		Assert.Equal(boy, GameObject.Find("Pizza").transform.parent);
	}
}
