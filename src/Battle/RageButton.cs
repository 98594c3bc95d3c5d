using UnityEngine;

/// <summary>
/// The courage (spells) button: shows a number and opens the current player's special action.
/// </summary>
public class RageButton : MonoBehaviour
{
	/// <summary>"Waiting" indicator.</summary>
	public PPSprite waiter;
	/// <summary>Prototype of the courage-gain animation.</summary>
	public AnimationBase generateRageAnimation;

	public int value { get; set; }

	/// <summary>The turn of player starts: the button shows its state again.</summary>
	public virtual void UpdatePlayer(global::BattlePlayer player)
	{
		Refresh();
	}

	public virtual void GetHelp(out string prefix, out PPSpriteBundle bundle, out string sprite)
	{
		prefix = null;
		bundle = null;
		sprite = null;
	}

	protected virtual void Refresh()
	{
	}
}
