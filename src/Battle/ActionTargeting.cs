using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target selection of an action: the living stacks of one side (or free tiles for side None)
/// within range of the owner.
/// </summary>
public class ActionTargetingBase : MonoBehaviour
{
	/// <summary>Whose stacks are targets, seen from the acting player; None means free tiles.</summary>
	public ActionTargetSide side = ActionTargetSide.Enemy;
	/// <summary>Largest distance from the owner; 0 means any.</summary>
	public int range;

	/// <summary>The action this targeting serves.</summary>
	public ActionBase action { get; private set; }

	/// <summary>The acting stack.</summary>
	public CreatureStack owner { get; private set; }

	/// <summary>The owner's player, or the caster of a spell without an owner.</summary>
	public global::BattlePlayer player
	{
		get { return owner ? owner.player : action is Spell ? ((Spell)action).player : null; }
	}

	/// <summary>True when tile holds a living, non-neutral stack of that side as seen from player.</summary>
	public static bool IsTarget(global::BattlePlayer player, FieldTile tile, ActionTargetSide side)
	{
		CreatureStack stack = tile ? tile.creature : null;
		if (side == ActionTargetSide.None)
			return tile && !stack;
		return stack && !stack.isDead && stack.player.side != PlayerSide.Neutral && (stack.player == player) == (side == ActionTargetSide.Ally);
	}

	public virtual void Initialize(ActionBase action)
	{
		this.action = action;
	}

	public virtual void SetOwner(CreatureStack owner)
	{
		this.owner = owner;
	}

	/// <summary>Prepare, UpdateState and the waiting-state pair are hooks of the aim for
	/// subclasses; the plain targeting keeps no state, as CheckTarget answers per tile.</summary>
	public virtual void Prepare()
	{
	}

	public virtual void FillTargets(List<FieldTile> targets)
	{
		foreach (FieldTile tile in BattleScene.current.field.tiles)
		{
			if (tile && CheckTarget(tile).isValid)
				targets.Add(tile);
		}
	}

	public virtual void UpdateState()
	{
	}

	public virtual ActionTargetType GetTargetType()
	{
		return side == ActionTargetSide.None ? ActionTargetType.Tile : ActionTargetType.Creature;
	}

	public virtual ActionTargetCheckInfo CheckTarget(FieldTile target)
	{
		var info = new ActionTargetCheckInfo();
		info.isValid = IsTarget(player, target, side);
		if (info.isValid && owner && range != 0)
			info.isValid = BattleScene.current.GetDistance(owner.tile.index, target.index, true) <= range;
		return info;
	}

	/// <summary>How far the owner must come closer before it can act on tile.</summary>
	public virtual int GetDistanceToAct(FieldTile tile, out FieldTile from)
	{
		from = owner ? owner.tile : null;
		if (!from || range == 0)
			return 0;
		return Mathf.Max(0, BattleScene.current.GetDistance(from.index, tile.index, true) - range);
	}

	public virtual void ModifyTileAccent(FieldTile tile, ActionTargetCheckInfo check, ref FieldTileAccent accent)
	{
		if (check.isValid)
			accent = FieldTileAccent.Selected;
	}

	public virtual void StartWaitingState(WaitingForPlayerActionState state)
	{
	}

	public virtual void FinishWaitingState(WaitingForPlayerActionState state)
	{
	}

	public virtual IEnumerable<ActionTarget> EnumerateCreatureTargets()
	{
		var list = new List<FieldTile>();
		FillTargets(list);
		foreach (FieldTile tile in list)
		{
			if (tile.creature)
				yield return new ActionTarget { tile = tile, stack = tile.creature };
		}
	}
}

/// <summary>
/// Targeting of a buff that can be stacked up to maxLevel: a stack already holding maxLevel of the
/// action's effects is no target.
/// </summary>
public class ActionTargetingBuffLevel : ActionTargetingBase
{
	public int maxLevel;

	public override ActionTargetCheckInfo CheckTarget(FieldTile target)
	{
		ActionTargetCheckInfo info = base.CheckTarget(target);
		var buff = action as TargetedCreatureAction;
		if (info.isValid && buff && buff.effects != null)
			info.isValid = target.creature.CountEffects(buff.effects) < maxLevel;
		return info;
	}
}

public enum ActionTargetSide
{
	None,
	Ally,
	Enemy,
}

public enum ActionTargetType
{
	None,
	Tile,
	Creature,
}

/// <summary>
/// The result of checking one tile as a target.
/// </summary>
public struct ActionTargetCheckInfo
{
	public bool isValid;
}

/// <summary>
/// A candidate target of an action.
/// </summary>
public struct ActionTarget
{
	public FieldTile tile;
	public CreatureStack stack;
}
