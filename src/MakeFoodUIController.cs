using UnityEngine;

/// <summary>
/// Level 4 UI: the Cleanup tool bar, hand tip and unlocks, and the food popups opened from the
/// table targets.
/// </summary>
public class MakeFoodUIController : CleanupUIController
{
	public void ShowMakeMenuPopup(Transform from)
	{
		BasePopUp.Show<MakeMenuPopupController>("MakeMenuPopup", from);
	}

	public void ShowMakeSaladPopup(Transform from)
	{
		BasePopUp.Show<MakeSaladPopupController>("MakeSaladPopup", from);
	}

	public void ShowMakePizzaPopup(Transform from)
	{
		BasePopUp.Show<MakePizzaPopupController>("MakePizzaPopup", from);
	}

	public void ShowMakeCupcakePopup(Transform from)
	{
		BasePopUp.Show<MakeCupcakePopupController>("MakeCupcakePopup", from);
	}
}
