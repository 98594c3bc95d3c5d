using System.Collections.Generic;
using Braveland.GameData;
using UnityEngine;

/// <summary>
/// An equipment item: a component on a Resources asset in "Book 3/Items", found by its asset name.
/// </summary>
public class Item : MonoBehaviour
{
	public string title;
	public int cost;
	public int minLevel;
	public string iconSprite;
	public PPSpriteBundle iconBundle;
	public PlayerItemSlot slot;
	/// <summary>
	/// Key that the equipped item adds to Player.State, e.g. "Compass"; empty for none.
	/// </summary>
	public string state;
	public ItemAttributeBonus[] attributeBonuses;

	public static Item Find(string name)
	{
		return Resources.Load<Item>("Book 3/Items/" + name);
	}

	/// <summary>
	/// Adds one icon per attribute bonus: the attribute's sprite and the signed value.
	/// </summary>
	public virtual void FillAttributeIcons(List<ItemAttributeIcon> target)
	{
		if (attributeBonuses == null) {
			return;
		}

		for (int i = 0; i < attributeBonuses.Length; i++) {
			target.Add(new ItemAttributeIcon() {
				icon = "attr_" + attributeBonuses[i].attribute.ToString().ToLowerInvariant(),
				value = attributeBonuses[i].value > 0 ?
					("+" + attributeBonuses[i].value.ToString()) :
					attributeBonuses[i].value.ToString()
			});
		}
	}
}
