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

	protected virtual void StartAction(FieldTile target)
	{
		throw new System.NotImplementedException("battle");
	}

	protected virtual void FinishAction()
	{
		throw new System.NotImplementedException("battle");
	}

	protected void TryApply(FieldTile target)
	{
		Apply(target);
	}

	/// <summary>The effect on one tile.</summary>
	protected abstract void Apply(FieldTile target);

	public virtual DamageInput GetDamageInput(FieldTile target)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual float GetAverageDamage(CreatureStack enemy)
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual int GetDistanceToAct(FieldTile tile, out FieldTile from)
	{
		throw new System.NotImplementedException("battle");
	}
}
