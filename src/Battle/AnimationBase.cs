using UnityEngine;

/// <summary>
/// A battle animation component, played by an AnimationSequence for an owner stack and a target
/// tile.
/// </summary>
public class AnimationBase : MonoBehaviour, IAnimation
{
	/// <summary>The owner stack.</summary>
	public CreatureStack owner { get; private set; }

	/// <summary>The target tile.</summary>
	public FieldTile target { get; private set; }

	/// <summary>
	/// A playable instance: the prototype itself when it is live in the scene, otherwise an active
	/// copy that the caller destroys.
	/// </summary>
	public static AnimationBase GetAnimation(AnimationBase prototype)
	{
		if (!prototype)
			return null;
		if (prototype.gameObject.activeInHierarchy)
			return prototype;
		return (AnimationBase)Instantiate(prototype);
	}

	public virtual string currentEvent
	{
		get { return null; }
	}

	public virtual bool isFinished
	{
		get { return true; }
	}

	public virtual void Play()
	{
		throw new System.NotImplementedException("battle");
	}

	public virtual void Stop()
	{
	}

	public virtual void SetAnimationSequence(AnimationSequence animationSequence)
	{
	}

	public virtual void ReleaseAnimationSequence(AnimationSequence animationSequence)
	{
	}

	public virtual void SetOwner(CreatureStack owner)
	{
		this.owner = owner;
	}

	public void SetTarget(FieldTile tile)
	{
		target = tile;
	}
}
