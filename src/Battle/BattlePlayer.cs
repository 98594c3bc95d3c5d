using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side of the battle and its stacks. The defaults suit a plain (CPU) player: no special
/// button, no spells, nothing to run at a new turn.
/// </summary>
public class BattlePlayer : MonoBehaviour
{
	public PlayerSide side;
	public bool onRightSide;
	/// <summary>The player's living stacks.</summary>
	public List<CreatureStack> aliveArmy = new List<CreatureStack>();
	/// <summary>All of the player's stacks, dead ones included.</summary>
	public List<CreatureStack> totalArmy = new List<CreatureStack>();

	public virtual bool hasSpecialButton
	{
		get { return false; }
	}

	public virtual bool isSpecialButtonAvailable
	{
		get { return false; }
	}

	public virtual void Initialize(global::RageButton specialButton)
	{
	}

	public virtual void RefreshSpecialButton()
	{
	}

	public virtual IEnumerator ProcessSpecialButton(WaitingForPlayerActionState state)
	{
		return null;
	}

	public virtual bool CheckSpellAvailable(Spell spell)
	{
		return false;
	}

	public virtual void ConsumeSpell(Spell spell)
	{
	}

	public virtual void OnCreatureDamageTaken(CreatureStack target, ActionBase action, CreatureStack attacker, bool critical, AnimationSequence animationSequence)
	{
	}

	public virtual void OnCreatureDamageDealt(CreatureStack dealer, ActionBase action, CreatureStack receiver, bool critical, AnimationSequence animationSequence)
	{
	}

	public virtual IEnumerator StartNewTurn()
	{
		return null;
	}

	public virtual void AddCreatureEffects(CreatureStack stack)
	{
	}
}

public enum PlayerSide
{
	Left,
	Right,
	Neutral,
}

/// <summary>
/// Side names seen from the user: the user always plays the left side.
/// </summary>
public static class BattlePlayerSide
{
	public const PlayerSide User = PlayerSide.Left;
}
