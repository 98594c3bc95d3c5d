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
	/// <summary>Hit points of the top creature.</summary>
	public int hitPoints;
	/// <summary>Creatures in the stack when it joined the battle.</summary>
	public int startCount;

	/// <summary>Active effects.</summary>
	public List<CreatureStackEffect> effects { get; set; } = new List<CreatureStackEffect>();

	/// <summary>
	/// A fresh copy of the creature's attributes with every active effect applied, so effects
	/// never add up across calls.
	/// </summary>
	public CreatureAttributes GetEffectiveAttributes()
	{
		CreatureAttributes attributes = creature.attributes.Clone();
		for (int i = 0; i < effects.Count; i++)
		{
			if (effects[i].isActive)
				effects[i].Affect(attributes);
		}
		return attributes;
	}

	/// <summary>
	/// One hit: the source's and this stack's effects change the damage input, a roll between
	/// its min and max is multiplied by its factor and by the source's damage factor and count, a
	/// critical (chance in percent) doubles it, and the hit-point pool loses it. The players hear
	/// of it once death is settled; the dealer's only when there is a source.
	/// </summary>
	public void TakeActionDamage(CreatureStack source, ActionBase action, ActionDamage damage, float factor, AnimationSequence animationSequence)
	{
		float multiplier;
		DamageInput input = PrepareDamage(this, source, action, damage, factor, out multiplier);
		int value = Mathf.RoundToInt(Random.Range(input.minValue, input.maxValue + 1) * multiplier);
		bool critical = Random.Range(0, 100) < input.criticalPercent;
		if (critical)
			value *= 2;
		int max = GetEffectiveAttributes().maxHitPoints;
		int pool = (count - 1) * max + hitPoints - value;
		if (pool <= 0)
		{
			Kill();
		}
		else
		{
			count = (pool + max - 1) / max;
			hitPoints = pool - (count - 1) * max;
		}
		player.OnCreatureDamageTaken(this, action, source, critical, animationSequence);
		if (source)
			source.player.OnCreatureDamageDealt(source, action, this, critical, animationSequence);
	}

	/// <summary>Heals the top creature, up to its maximum.</summary>
	public void TakeHealing(CreatureStack source, ActionBase action, int amount, CreatureStackHealing mode, AnimationSequence animationSequence)
	{
		if (!isDead)
			hitPoints = Mathf.Min(GetEffectiveAttributes().maxHitPoints, hitPoints + amount);
	}

	/// <summary>Kills the stack at once.</summary>
	public void Die(AnimationSequence animationSequence, CreatureStack killer, global::BattlePlayer player)
	{
		if (!isDead)
			Kill();
	}

	/// <summary>The damage range a hit would deal, before the roll and the critical.</summary>
	public static DamageData CalculateDamageData(CreatureStack target, CreatureStack attacker, ActionBase action, ActionDamage damage, float factor)
	{
		float multiplier;
		DamageInput input = PrepareDamage(target, attacker, action, damage, factor, out multiplier);
		return new DamageData
		{
			minValue = Mathf.RoundToInt(input.minValue * multiplier),
			maxValue = Mathf.RoundToInt(input.maxValue * multiplier),
		};
	}

	/// <summary>How many of the effects these actions put on are on the stack.</summary>
	public int CountEffects(ActionEffect[] sources)
	{
		int n = 0;
		foreach (CreatureStackEffect effect in effects)
		{
			var cast = effect as ActionEffect.CastEffect;
			if (cast != null && System.Array.IndexOf(sources, cast.source) >= 0)
				n++;
		}
		return n;
	}

	/// <summary>The end of the stack's turn: timed effects count down and end.</summary>
	public void EndTurn()
	{
		for (int i = effects.Count - 1; i >= 0; i--)
		{
			var cast = effects[i] as ActionEffect.CastEffect;
			if (cast != null && cast.turnsLeft > 0 && --cast.turnsLeft == 0)
				effects.RemoveAt(i);
		}
	}

	private static DamageInput PrepareDamage(CreatureStack target, CreatureStack source, ActionBase action, ActionDamage damage, float factor, out float multiplier)
	{
		DamageInput input = damage.CreateDamageInput(factor);
		multiplier = 1f;
		if (source)
		{
			for (int i = 0; i < source.effects.Count; i++)
			{
				if (source.effects[i].isActive)
					source.effects[i].AffectDealtDamage(action, target, ref input);
			}
			multiplier = source.GetEffectiveAttributes().damageFactor * source.count;
		}
		for (int i = 0; i < target.effects.Count; i++)
		{
			if (target.effects[i].isActive)
				target.effects[i].AffectTakenDamage(source, action, ref input);
		}
		multiplier *= input.damageFactor;
		return input;
	}

	/// <summary>Death: the stack leaves the living and frees its tile.</summary>
	private void Kill()
	{
		isDead = true;
		count = 0;
		hitPoints = 0;
		player.aliveArmy.Remove(this);
		BattleScene.current.aliveCreatures.Remove(this);
		if (tile && tile.creature == this)
			tile.creature = null;
		gameObject.SetActive(false);
	}
}

public enum CreatureStackHealing
{
	Normal,
}
