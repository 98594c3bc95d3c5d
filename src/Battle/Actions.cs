using UnityEngine;

/// <summary>
/// The root of every action a stack or a spell performs.
/// </summary>
public class ActionBase : MonoBehaviour
{
}

/// <summary>
/// An action of a creature: its main attack or one of its specials.
/// </summary>
public class CreatureAction : ActionBase
{
	/// <summary>The ability is not unlocked yet.</summary>
	public bool isLocked;
	public PPSpriteBundle iconSpriteBundle;
	public string iconSprite;
}

/// <summary>
/// A creature action aimed at a tile. The plain form puts its effects on the stack its targeting
/// accepts.
/// </summary>
public class TargetedCreatureAction : CreatureAction
{
	public ActionTargetingBase targeting;
	/// <summary>Put on the target after the action's own work, with the owner's count as power.</summary>
	public ActionEffect[] effects;

	/// <summary>True when owner can use this action on tile now.</summary>
	public virtual bool CanAct(CreatureStack owner, FieldTile tile)
	{
		targeting.Initialize(this);
		targeting.SetOwner(owner);
		return targeting.CheckTarget(tile).isValid;
	}

	/// <summary>Acts on tile; the animations go into animationSequence.</summary>
	public virtual void Act(CreatureStack owner, FieldTile tile, AnimationSequence animationSequence)
	{
		if (effects == null || !tile.creature || tile.creature.isDead)
			return;
		for (int i = 0; i < effects.Length; i++)
			effects[i].Apply(owner.player, tile.creature, owner.count, animationSequence);
	}

	/// <summary>A living stack on tile, an enemy of owner (enemy) or on owner's side (!enemy).</summary>
	protected static bool HasStack(CreatureStack owner, FieldTile tile, bool enemy)
	{
		return ActionTargetingBase.IsTarget(owner.player, tile, enemy ? ActionTargetSide.Enemy : ActionTargetSide.Ally);
	}
}

/// <summary>
/// A melee attack on an adjacent enemy, which strikes back when it survives.
/// </summary>
public class ActionMelee : TargetedCreatureAction
{
	public ActionDamage damage;

	public override bool CanAct(CreatureStack owner, FieldTile tile)
	{
		return HasStack(owner, tile, true) && BattleScene.current.GetDistance(owner.tile.index, tile.index, true) == 1;
	}

	public override void Act(CreatureStack owner, FieldTile tile, AnimationSequence animationSequence)
	{
		CreatureStack target = tile.creature;
		target.TakeActionDamage(owner, this, damage, 1f, animationSequence);
		var strike = target.creature.defaultAction as ActionMelee;
		if (!target.isDead && !owner.isDead && strike)
			owner.TakeActionDamage(target, BattleScene.current.retaliation, strike.damage, 1f, animationSequence);
		base.Act(owner, tile, animationSequence);
	}
}

/// <summary>
/// A ranged attack on any enemy.
/// </summary>
public class ActionRanged : TargetedCreatureAction
{
	public ActionDamage damage;

	public override bool CanAct(CreatureStack owner, FieldTile tile)
	{
		return HasStack(owner, tile, true);
	}

	public override void Act(CreatureStack owner, FieldTile tile, AnimationSequence animationSequence)
	{
		tile.creature.TakeActionDamage(owner, this, damage, 1f, animationSequence);
		base.Act(owner, tile, animationSequence);
	}
}

/// <summary>
/// Heals a stack of the owner's side by value.
/// </summary>
public class ActionHeal : TargetedCreatureAction
{
	public int value;

	public override bool CanAct(CreatureStack owner, FieldTile tile)
	{
		return HasStack(owner, tile, false);
	}

	public override void Act(CreatureStack owner, FieldTile tile, AnimationSequence animationSequence)
	{
		tile.creature.TakeHealing(owner, this, value, CreatureStackHealing.Normal, animationSequence);
		base.Act(owner, tile, animationSequence);
	}
}

/// <summary>
/// Places a healing item on a free tile; the next stack to arrive there is healed by it (see
/// BattleScene.AnimateTileActions).
/// </summary>
public class ActionTargetedPlaceHealingItem : TargetedCreatureAction
{
	/// <summary>Heal value of the placed item.</summary>
	public int healing;
	/// <summary>The item's look; may be null.</summary>
	public ProjectileBase itemPrototype;

	public override bool CanAct(CreatureStack owner, FieldTile tile)
	{
		return tile && !tile.creature && tile.healing == 0;
	}

	public override void Act(CreatureStack owner, FieldTile tile, AnimationSequence animationSequence)
	{
		tile.healing = healing;
		if (itemPrototype)
		{
			tile.healingItem = Instantiate(itemPrototype, tile.transform.position, Quaternion.identity);
			tile.healingItem.transform.parent = tile.transform;
			tile.healingItem.Show();
		}
	}
}
