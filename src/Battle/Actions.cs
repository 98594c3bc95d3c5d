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
/// A creature action aimed through its targeting.
/// </summary>
public class TargetedCreatureAction : CreatureAction
{
	public ActionTargetingBase targeting;
}

/// <summary>
/// A melee attack.
/// </summary>
public class ActionMelee : TargetedCreatureAction
{
	public ActionDamage damage;
}

/// <summary>
/// A ranged attack.
/// </summary>
public class ActionRanged : TargetedCreatureAction
{
}

/// <summary>
/// Heals a stack by value.
/// </summary>
public class ActionHeal : TargetedCreatureAction
{
	public int value;
}

/// <summary>
/// Places a healing item on a tile.
/// </summary>
public class ActionTargetedPlaceHealingItem : TargetedCreatureAction
{
	/// <summary>Heal value of the placed item.</summary>
	public int healing;
}
