using System.Collections;
using Braveland.GameData;
using UnityEngine;

/// <summary>
/// The hero's items and equipment: opening it shows the new items, which are then no longer new.
/// A tap on an item equips it in its slot. The header tabs open the popup in their
/// ComponentReference (the skill tree, the army). Closed by its button.
/// </summary>
public class HeroPopup : Popup
{
	public PPButtonBase skillsButton;
	public PPButtonBase armyButton;

	protected override void OnOpen()
	{
		var player = Save.Current.Player;
		foreach (var item in player.Items)
		{
			item.IsNew = false;
			var equip = item.Item;
			AddButton(equip.name, button =>
			{
				player.EquipItem(equip);
				Save.Current.Store();
			});
		}
		AddButton("Ok", Close);
		skillsButton.Tap = OnHeaderTabTap;
		armyButton.Tap = OnHeaderTabTap;
	}

	private void OnHeaderTabTap(PPButtonBase button)
	{
		skillsButton.ShouldReceiveInput = armyButton.ShouldReceiveInput = false;
		StartCoroutine(OpenInFront((Popup)Instantiate(button.ComponentReference, transform.position, Quaternion.identity)));
	}

	/// <summary>
	/// Pushes this popup back so the new one is drawn in front, and closes once it is visible.
	/// </summary>
	private IEnumerator OpenInFront(Popup popup)
	{
		transform.Translate(0f, 0f, 5f);
		popup.gameObject.SetActive(true);
		while (!popup.isVisible)
			yield return null;
		Close(null);
	}
}
