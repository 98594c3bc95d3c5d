using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target selection of an action: which tiles it may act on and how they are highlighted.
/// </summary>
public abstract class ActionTargetingBase : MonoBehaviour
{
	/// <summary>The action this targeting serves.</summary>
	public ActionBase action { get; private set; }

	/// <summary>The acting stack.</summary>
	public CreatureStack owner { get; private set; }

	public virtual void Initialize(ActionBase action)
	{
		this.action = action;
	}

	public virtual void SetOwner(CreatureStack owner)
	{
		this.owner = owner;
	}

	public virtual void Prepare()
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void FillTargets(List<FieldTile> targets)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void UpdateState()
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual ActionTargetType GetTargetType()
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual ActionTargetCheckInfo CheckTarget(FieldTile target)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual int GetDistanceToAct(FieldTile tile, out FieldTile from)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void ModifyTileAccent(FieldTile tile, ActionTargetCheckInfo check, ref FieldTileAccent accent)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void StartWaitingState(WaitingForPlayerActionState state)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void FinishWaitingState(WaitingForPlayerActionState state)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual IEnumerable<ActionTarget> EnumerateCreatureTargets()
	{
		throw new System.NotImplementedException("battle");
	}
}

/// <summary>
/// Targeting of a buff that can be stacked up to maxLevel.
/// </summary>
public class ActionTargetingBuffLevel : ActionTargetingBase
{
	public int maxLevel;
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
}

/// <summary>
/// The result of checking one tile as a target.
/// </summary>
public struct ActionTargetCheckInfo
{
}

/// <summary>
/// A candidate target of an action.
/// </summary>
public struct ActionTarget
{
}
