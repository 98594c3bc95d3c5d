using UnityEngine;

/// <summary>
/// A tutorial bubble with a text. It is visible from its first frame, prints its text then, and
/// goes away on Close. Its opacity controller is the one parts laid over it share.
/// </summary>
public class BattleTutorialMessage : MonoBehaviour
{
	public PPOpacityController opacityController;

	public string text { get; set; }

	/// <summary>True once the bubble is shown.</summary>
	public bool isVisible { get; private set; }

	private void Awake()
	{
		if (!opacityController)
			opacityController = gameObject.AddComponent<PPOpacityController>();
	}

	private void Start()
	{
		isVisible = true;
		Debug.Log("tutorial: " + text);
	}

	public void Close()
	{
		isVisible = false;
		Destroy(gameObject);
	}
}

/// <summary>
/// A bubble anchored by a corner; right and down tell which way it opens, center that it opens
/// centred over its anchor. The user dismisses it with a tap.
/// </summary>
public class BattleTutorialMessageCorner : BattleTutorialMessage
{
	public bool right;
	public bool down;
	public bool center;

	private bool _tapped;

	/// <summary>The user taps the shown bubble: it closes.</summary>
	public void Tap()
	{
		if (!isVisible)
			return;
		_tapped = true;
		Close();
	}

	/// <summary>A state that holds until the user dismisses the bubble.</summary>
	public BattleTutorialState WaitTutorial()
	{
		return new TapState { message = this };
	}

	private class TapState : BattleTutorialState
	{
		public BattleTutorialMessageCorner message;

		public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
		{
			done = message._tapped;
			return !done;
		}
	}
}

/// <summary>
/// A bubble with an arrow pointing at its anchor.
/// </summary>
public class BattleTutorialMessageArrow : BattleTutorialMessageCorner
{
}
