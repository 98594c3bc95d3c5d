using UnityEngine;

namespace Braveland.GameData
{
	public enum PlayerAttribute
	{
		Leadership,
		SpellPower,
		Bravery,
	}

	public enum PlayerItemSlot
	{
		Weapon,
		Armor,
		Accessory,
	}

	/// <summary>
	/// An owned item; IsNew until the player has seen it.
	/// </summary>
	public class PlayerItem
	{
		public Item Item;
		public bool IsNew;
	}

	/// <summary>
	/// One army stack: a creature and how many of it.
	/// </summary>
	public class PlayerArmy
	{
		public CreatureMetadata Creature;
		public int Count;
	}

	/// <summary>
	/// A learned spell; the spell assets are in Resources "Book 3/Spells".
	/// </summary>
	public class PlayerSpell
	{
		public Spell Spell;

		/// <summary>
		/// The spell asset with that class name, or null.
		/// </summary>
		public static Spell FindSpell(string className)
		{
			foreach (Spell spell in Resources.LoadAll<Spell>("Book 3/Spells")) {
				if (spell.className == className) {
					return spell;
				}
			}
			return null;
		}
	}
}
