using UnityEngine;

/// <summary>
/// An effect an action puts on a stack; power is the caster's count, or 1.
/// </summary>
public class ActionEffect : MonoBehaviour
{
	public void Apply(global::BattlePlayer player, CreatureStack target, int power, AnimationSequence animationSequence)
	{
		throw new System.NotImplementedException("battle");
	}

	public void ApplyUnconditionally(global::BattlePlayer player, CreatureStack target, int power, AnimationSequence animationSequence)
	{
		throw new System.NotImplementedException("battle");
	}
}
