using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stack of creatures of one kind standing on a tile, owned by a player.
/// </summary>
public class CreatureStack : MonoBehaviour
{
	public Creature creature;
	/// <summary>The current owner.</summary>
	public global::BattlePlayer player;
	/// <summary>The owner at battle start.</summary>
	public global::BattlePlayer startPlayer;
	public FieldTile tile;
	/// <summary>Creatures in the stack.</summary>
	public int count;
	public bool isDead;
	/// <summary>Created by a summon spell.</summary>
	public bool isSummoned;

	/// <summary>Active effects; null until something allocates the list.</summary>
	public List<CreatureStackEffect> effects { get; set; }

	/// <summary>
	/// A fresh copy of the creature's attributes with every active effect applied, so effects
	/// never add up across calls.
	/// </summary>
	public CreatureAttributes GetEffectiveAttributes()
	{
		CreatureAttributes attributes = creature.attributes.Clone();
		if (effects != null)
		{
			for (int i = 0; i < effects.Count; i++)
			{
				if (effects[i].isActive)
					effects[i].Affect(attributes);
			}
		}
		return attributes;
	}

	public void TakeActionDamage(CreatureStack source, ActionBase action, ActionDamage damage, float factor, AnimationSequence animationSequence)
	{
		throw new System.NotImplementedException("battle");
	}

	public void TakeHealing(CreatureStack source, ActionBase action, int amount, CreatureStackHealing mode, AnimationSequence animationSequence)
	{
		throw new System.NotImplementedException("battle");
	}

	public void Die(AnimationSequence animationSequence, CreatureStack killer, global::BattlePlayer player)
	{
		throw new System.NotImplementedException("battle");
	}

	public static DamageData CalculateDamageData(CreatureStack target, CreatureStack attacker, ActionBase action, ActionDamage damage, float factor)
	{
		throw new System.NotImplementedException("battle");
	}
}

public enum CreatureStackHealing
{
	Normal,
}
