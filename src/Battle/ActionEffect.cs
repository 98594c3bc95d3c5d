using UnityEngine;

/// <summary>
/// An effect an action puts on a stack: it changes the stack's attributes for duration turns of
/// that stack (0: the whole battle).
/// </summary>
public class ActionEffect : MonoBehaviour
{
	public int duration;
	public float damageFactor;
	public int initiative;
	public int speed;
	/// <summary>The stack loses its turns.</summary>
	public bool skipTurn;

	/// <summary>No stack resists an effect here, so Apply and ApplyUnconditionally are one.</summary>
	public void Apply(global::BattlePlayer player, CreatureStack target, int power, AnimationSequence animationSequence)
	{
		ApplyUnconditionally(player, target, power, animationSequence);
	}

	public void ApplyUnconditionally(global::BattlePlayer player, CreatureStack target, int power, AnimationSequence animationSequence)
	{
		target.effects.Add(new CastEffect(this));
	}

	/// <summary>
	/// The effect as it stands on a stack.
	/// </summary>
	public class CastEffect : CreatureStackEffect
	{
		public readonly ActionEffect source;
		/// <summary>Turns left; negative means no end.</summary>
		public int turnsLeft;

		public CastEffect(ActionEffect source)
		{
			this.source = source;
			turnsLeft = source.duration > 0 ? source.duration : -1;
		}

		public override string id
		{
			get { return null; }
		}

		public override bool isActive
		{
			get { return turnsLeft != 0; }
		}

		public override CreatureStackEffectType type
		{
			get { return CreatureStackEffectType.Casted; }
		}

		public override CreatureStackEffectIndication GetIndication()
		{
			return source.damageFactor < 0f || source.skipTurn ? CreatureStackEffectIndication.Negative : CreatureStackEffectIndication.Positive;
		}

		public override void Affect(CreatureAttributes attributes)
		{
			attributes.damageFactor = Mathf.Max(0f, attributes.damageFactor + source.damageFactor);
			attributes.initiative += source.initiative;
			attributes.speed += source.speed;
			if (source.skipTurn)
				attributes.custom["skipTurn"] = true;
		}
	}
}
