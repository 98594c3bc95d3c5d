using System.Collections.Generic;

/// <summary>
/// A pooled set of animations played together: events are scanned from all of them, and the set is
/// finished when every one is.
/// </summary>
public class AnimationSequence
{
	private static readonly Stack<AnimationSequence> _pool = new Stack<AnimationSequence>();

	private readonly List<IAnimation> _animations = new List<IAnimation>();
	/// <summary>The event each animation reported at the last scan.</summary>
	private readonly List<string> _lastEvents = new List<string>();

	/// <summary>Events found by the last ScanEvents.</summary>
	public List<string> currentEvents { get; private set; }

	private AnimationSequence()
	{
		currentEvents = new List<string>();
	}

	public static AnimationSequence Acquire()
	{
		return _pool.Count > 0 ? _pool.Pop() : new AnimationSequence();
	}

	/// <summary>Releases every animation from this sequence and returns it to the pool.</summary>
	public void Release()
	{
		foreach (IAnimation animation in _animations)
			animation.ReleaseAnimationSequence(this);
		_animations.Clear();
		_lastEvents.Clear();
		currentEvents.Clear();
		_pool.Push(this);
	}

	public void Play(IAnimation animation, CreatureStack owner = null, FieldTile target = null)
	{
		animation.SetAnimationSequence(this);
		animation.SetOwner(owner);
		animation.SetTarget(target);
		_animations.Add(animation);
		_lastEvents.Add(null);
		animation.Play();
	}

	/// <summary>
	/// Collects the events that differ from what each animation reported at the last scan; true
	/// when there is one.
	/// </summary>
	public bool ScanEvents()
	{
		currentEvents.Clear();
		for (int i = 0; i < _animations.Count; i++)
		{
			string e = _animations[i].currentEvent;
			if (!string.IsNullOrEmpty(e) && e != _lastEvents[i])
				currentEvents.Add(e);
			_lastEvents[i] = e;
		}
		return currentEvents.Count > 0;
	}

	/// <summary>True when every animation played so far is finished.</summary>
	public bool CheckFinished()
	{
		foreach (IAnimation animation in _animations)
		{
			if (!animation.isFinished)
				return false;
		}
		return true;
	}
}
