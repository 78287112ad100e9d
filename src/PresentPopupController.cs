using UnityEngine;

/// <summary>
/// The level-end present; closing it goes on to the map.
/// </summary>
public class PresentPopupController : BasePopUp
{
	// Set by the map page once every present is collected (the map page is not part of this code).
	public static bool AllPresentGot;

	public void OnClickClose()
	{
		Close();
	}

	protected override void OnClose()
	{
		base.OnClose();
		Loading.Create("MapPage", 0.5f);
	}
}
