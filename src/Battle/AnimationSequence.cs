using System.Collections.Generic;

/// <summary>
/// A pooled set of animations played together: events are scanned from all of them, and the set is
/// finished when every one is.
/// </summary>
public class AnimationSequence
{
	/// <summary>Events found by the last ScanEvents.</summary>
	public List<string> currentEvents { get; private set; }

	public static AnimationSequence Acquire()
	{
		throw new System.NotImplementedException("battle");
	}

	public void Release()
	{
		throw new System.NotImplementedException("battle");
	}

	public void Play(IAnimation animation, CreatureStack owner = null, FieldTile target = null)
	{
		throw new System.NotImplementedException("battle");
	}

	public bool ScanEvents()
	{
		throw new System.NotImplementedException("battle");
	}

	public bool CheckFinished()
	{
		throw new System.NotImplementedException("battle");
	}
}
