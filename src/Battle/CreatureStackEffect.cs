/// <summary>
/// An effect on a stack: it may change the stack's attributes and the damage it deals or takes.
/// </summary>
public abstract class CreatureStackEffect
{
	/// <summary>null means no id and no icon.</summary>
	public abstract string id { get; }

	public abstract bool isActive { get; }

	public abstract CreatureStackEffectType type { get; }

	public abstract CreatureStackEffectIndication GetIndication();

	public virtual void Affect(CreatureAttributes attributes)
	{
	}

	public virtual void AffectDealtDamage(ActionBase action, CreatureStack target, ref DamageInput damage)
	{
	}

	public virtual void AffectTakenDamage(CreatureStack source, ActionBase action, ref DamageInput damage)
	{
	}
}

public enum CreatureStackEffectType
{
	/// <summary>A hidden skill effect.</summary>
	Mechanics,
	/// <summary>Put on by an action or a spell; a dispel removes it.</summary>
	Casted,
}

public enum CreatureStackEffectIndication
{
	None,
	Positive,
	Negative,
}
