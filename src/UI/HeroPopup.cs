using Braveland.GameData;

/// <summary>
/// The hero's items and equipment: opening it shows the new items, which are then no longer new.
/// Closed by its button.
/// </summary>
public class HeroPopup : Popup
{
	protected override void OnOpen()
	{
		foreach (var item in Save.Current.Player.Items)
			item.IsNew = false;
		AddButton("Ok", Close);
	}
}
