/// <summary>
/// Animations played one after another as one animation, each for the chain's owner and target.
/// </summary>
public class AnimationChain : AnimationBase
{
	public AnimationBase[] animations;

	private int _index;
	private bool _played;
	private AnimationSequence _sequence;

	public override string currentEvent
	{
		get { return Advance() ? animations[_index].currentEvent : null; }
	}

	public override bool isFinished
	{
		get { return !Advance(); }
	}

	public override void SetAnimationSequence(AnimationSequence animationSequence)
	{
		_sequence = animationSequence;
	}

	public override void Play()
	{
		_index = 0;
		_played = true;
		if (animations.Length > 0)
			PlayCurrent();
	}

	/// <summary>Moves past finished animations; false when the chain is done.</summary>
	private bool Advance()
	{
		if (!_played)
			return false;
		while (_index < animations.Length && animations[_index].isFinished)
		{
			animations[_index].ReleaseAnimationSequence(_sequence);
			if (++_index < animations.Length)
				PlayCurrent();
		}
		return _index < animations.Length;
	}

	private void PlayCurrent()
	{
		AnimationBase a = animations[_index];
		a.SetAnimationSequence(_sequence);
		a.SetOwner(owner);
		a.SetTarget(target);
		a.Play();
	}
}
