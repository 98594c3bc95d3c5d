using UnityEngine;

/// <summary>
/// A battle animation component, played by an AnimationSequence for an owner stack and a target
/// tile. The plain one lasts duration seconds and reports eventName from Play on.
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
		var copy = Instantiate(prototype);
		copy.gameObject.SetActive(true);
		return copy;
	}

	/// <summary>Seconds from Play until the animation is finished.</summary>
	public float duration;
	/// <summary>Event reported from Play on; empty for none.</summary>
	public string eventName;

	private bool _playing;
	private float _startTime;

	public virtual string currentEvent
	{
		get { return _playing ? eventName : null; }
	}

	public virtual bool isFinished
	{
		get { return !_playing || Time.time >= _startTime + duration; }
	}

	public virtual void Play()
	{
		_playing = true;
		_startTime = Time.time;
	}

	public virtual void Stop()
	{
		_playing = false;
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
