/// <summary>
/// Something an AnimationSequence can play.
/// </summary>
public interface IAnimation
{
	bool isFinished { get; }
	/// <summary>The event the animation reports now; null or empty for none.</summary>
	string currentEvent { get; }
	void SetAnimationSequence(AnimationSequence animationSequence);
	void SetOwner(CreatureStack owner);
	void SetTarget(FieldTile tile);
	void ReleaseAnimationSequence(AnimationSequence animationSequence);
	void Play();
	void Stop();
}
