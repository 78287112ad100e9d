/// <summary>
/// The level's progress checklist.
/// </summary>
public class CheckListPopup : BasePopUp
{
	public void OnClickClose()
	{
		Close();
	}
}
