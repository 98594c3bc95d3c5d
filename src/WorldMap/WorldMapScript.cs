using System.Collections;
using System.Reflection;
using Braveland.GameData;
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
	/// Runs the story method of that name (private ones too), given arg when it takes a
	/// parameter; ends when the IEnumerator it returns does, at once when it returns none.
	/// </summary>
	public IEnumerator Run(string method, object arg)
	{
		var info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		var args = info.GetParameters().Length == 0 ? null : new[] { arg };
		var routine = info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
		if (routine != null)
			yield return routine;
	}

	/// <summary>
	/// Gives the item asset of that name and shows the message.
	/// </summary>
	public IEnumerator AddItem(string itemName, string message)
	{
		return AddItem(Item.Find(itemName), message);
	}

	/// <summary>
	/// Gives the item, new to the player, and shows the message; nothing when item is null.
	/// </summary>
	public IEnumerator AddItem(Item item, string message)
	{
		if (!item)
			yield break;
		Save.Current.Player.Items.Add(new PlayerItem { Item = item, IsNew = true });
		yield return map.ShowReward(message, item.iconBundle, item.iconSprite);
	}

	/// <summary>
	/// Recruit popup that adds count creatures of that class to the army.
	/// </summary>
	public IEnumerator JoinCommon(string creatureClass, int count, string message)
	{
		var creature = CreatureMetadata.Find(creatureClass);
		Save.Current.Player.AddCreatures(creature, count);
		yield return map.ShowReward(message, creature.iconSpriteBundle, creature.iconSprite, "+" + count);
	}

	/// <summary>
	/// Teaches the hero spell and shows it in a reward popup.
	/// </summary>
	public IEnumerator AddSpell(string spellClassName, string message)
	{
		if (Save.Current.Player.AddSpell(spellClassName))
			Braveland.AchievementHelper.LearnSpell(PlayerSpell.FindSpell(spellClassName));
		yield return map.ShowReward(message, attributeRewardsBundle, spellClassName);
	}

	/// <summary>
	/// Whether the army holds that creature.
	/// </summary>
	public bool HasCreature(string creatureClass)
	{
		return Save.Current.Player.AvailableArmy.Exists(army => army.Creature.className == creatureClass);
	}
}
