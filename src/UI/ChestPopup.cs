using UnityEngine;

public enum ChestPopupResult
{
	None,
	Gold,
	XP
}

/// <summary>
/// The chest's choice between gold and experience; the button tapped sets the result and closes it.
/// </summary>
public class ChestPopup : Popup
{
	public int gold;
	public int xp;
	public ChestPopupResult result;

	public static ChestPopup Create(float z, int gold, int xp)
	{
		var popup = Create<ChestPopup>(z);
		popup.gold = gold;
		popup.xp = xp;
		popup.AddButton("Gold", b => popup.Choose(b, ChestPopupResult.Gold));
		popup.AddButton("XP", b => popup.Choose(b, ChestPopupResult.XP));
		Debug.Log("Chest: " + gold + " gold | " + xp + " XP");
		return popup;
	}

	private void Choose(PPButtonBase button, ChestPopupResult choice)
	{
		result = choice;
		Close(button);
	}
}
