using System.Collections;
using UnityEngine;

/// <summary>
/// The story script of a map. Its methods are called by name by the map's events, triggers and
/// shops; the helpers below give rewards and recruits.
/// </summary>
public class WorldMapScript : MonoBehaviour
{
	/// <summary>
	/// Icons for the reward popup.
	/// </summary>
	public PPSpriteBundle attributeRewardsBundle;

	public WorldMap map { get; set; }

	/// <summary>
	/// Gives the item asset of that name and shows the message.
	/// </summary>
	public IEnumerator AddItem(string itemName, string message)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Gives the item and shows the message.
	/// </summary>
	public IEnumerator AddItem(Item item, string message)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Recruit popup that adds count creatures of that class to the army.
	/// </summary>
	public IEnumerator JoinCommon(string creatureClass, int count, string message)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Teaches the hero spell and shows it in a reward popup.
	/// </summary>
	public IEnumerator AddSpell(string spellClassName, string message)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Whether the army holds that creature.
	/// </summary>
	public bool HasCreature(string creatureClass)
	{
		throw new System.NotImplementedException("world map");
	}
}
