using System.Collections;

/// <summary>
/// A spell the player casts with courage.
/// </summary>
public class Spell : ActionBase
{
	/// <summary>Spell id, e.g. "Pirate.Fireball".</summary>
	public string className;
	/// <summary>Courage cost.</summary>
	public int rageCost;

	/// <summary>The caster's side.</summary>
	public global::BattlePlayer player { get; private set; }

	public void SetPlayer(global::BattlePlayer player)
	{
		this.player = player;
	}

	/// <summary>One-time set-up after SetPlayer.</summary>
	public virtual void Initialize()
	{
	}

	/// <summary>True when the spell can be chosen now.</summary>
	public virtual bool IsAvailable()
	{
		return true;
	}

	/// <summary>False means the spell is cast at once, without picking a tile.</summary>
	public virtual bool RequiresTargeting()
	{
		return false;
	}

	/// <summary>
	/// The whole cast, run as a coroutine; target is null for untargeted spells. A plain spell has
	/// no effect of its own, so its cast ends at once.
	/// </summary>
	public virtual IEnumerator Logic(FieldTile target)
	{
		yield break;
	}
}
