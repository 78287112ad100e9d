/// <summary>
/// A popup whose only declared shop type is Full_Level.
/// </summary>
public class IapPopUp : BasePopUp
{
	public enum IapShopType
	{
		Full_Level,
	}
}
