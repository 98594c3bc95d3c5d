using UnityEngine;

/// <summary>
/// A spell aimed through its targeting and applied tile by tile within one animation sequence.
/// </summary>
public abstract class TargetedSpell : Spell
{
	public ActionTargetingBase targeting;
	/// <summary>The caster's animation; may be null.</summary>
	public AnimationBase startActionAnimation;
	/// <summary>Animation event that means "apply now".</summary>
	public string actionAnimationEvent;
	/// <summary>Every occurrence of the event applies, not just the first.</summary>
	public bool allowMultipleApply;

	/// <summary>The target chosen in StartAction.</summary>
	public FieldTile targetTile { get; protected set; }

	/// <summary>The casting stack; may be null.</summary>
	public CreatureStack owner { get; set; }

	/// <summary>The sequence of the running cast.</summary>
	public AnimationSequence animationSequence { get; protected set; }

	protected virtual void Awake()
	{
	}

	/// <summary>Binds the targeting to this spell, once, after Awake.</summary>
	public override void Initialize()
	{
		if (targeting)
			targeting.Initialize(this);
	}

	public override bool RequiresTargeting()
	{
		return true;
	}

	/// <summary>Takes the target and a sequence for the cast's animations.</summary>
	protected virtual void StartAction(FieldTile target)
	{
		targetTile = target;
		animationSequence = AnimationSequence.Acquire();
	}

	/// <summary>Gives the sequence back; the cast is over.</summary>
	protected virtual void FinishAction()
	{
		animationSequence.Release();
		animationSequence = null;
	}

	protected void TryApply(FieldTile target)
	{
		Apply(target);
	}

	/// <summary>The effect on one tile.</summary>
	protected abstract void Apply(FieldTile target);

	/// <summary>The damage a cast on target would deal; a spell without damage deals none.</summary>
	public virtual DamageInput GetDamageInput(FieldTile target)
	{
		return new ActionDamage().CreateDamageInput(1f);
	}

	/// <summary>The mean of the damage range a cast on enemy would deal.</summary>
	public virtual float GetAverageDamage(CreatureStack enemy)
	{
		DamageInput input = GetDamageInput(enemy.tile);
		return 0.5f * (input.minValue + input.maxValue) * input.damageFactor;
	}

	public virtual int GetDistanceToAct(FieldTile tile, out FieldTile from)
	{
		if (targeting)
			return targeting.GetDistanceToAct(tile, out from);
		from = owner ? owner.tile : null;
		return 0;
	}
}
