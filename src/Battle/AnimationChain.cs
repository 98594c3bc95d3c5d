/// <summary>
/// Animations played one after another as one animation.
/// </summary>
public class AnimationChain : AnimationBase
{
}
