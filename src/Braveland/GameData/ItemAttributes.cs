using System;

namespace Braveland.GameData
{
	[Serializable]
	public struct ItemAttributeBonus
	{
		public PlayerAttribute attribute;
		public int value;
	}

	/// <summary>
	/// One line of an item's attribute list: icon sprite, value text and extra offset.
	/// </summary>
	public class ItemAttributeIcon
	{
		public string icon;
		public string value;
		public float extraOffset;
	}

	public enum HeroAttribute
	{
		HitPoints,
		Damage,
		Speed,
		Initiative,
		PhysicalDefense,
		MagicalDefense,
	}

	[Serializable]
	public struct HeroPirateItemAttributeBonus
	{
		public HeroAttribute attribute;
		public int value;
	}
}
