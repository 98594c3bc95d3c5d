/// <summary>
/// A shop: its ShopItems shown in slots.
/// </summary>
public class ShopPopup : Popup
{
	/// <summary>
	/// Opens the info popup of a creature.
	/// </summary>
	public Popup MakeUnitInfoPopup(CreatureMetadata creature)
	{
		throw new System.NotImplementedException("shop and screens");
	}
}
