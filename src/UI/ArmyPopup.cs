using Braveland.GameData;
using UnityEngine;

/// <summary>
/// The army: one line per stack. Closed by its button.
/// </summary>
public class ArmyPopup : Popup
{
	protected override void OnConfigure()
	{
		AddButton("Ok", Close);
		foreach (var army in Save.Current.Player.AvailableArmy)
			Debug.Log(army.Creature.className + " x" + army.Count);
	}
}
