using UnityEngine;

/// <summary>
/// A tutorial bubble with a text. It is visible from its first frame and goes away on Close.
/// </summary>
public class BattleTutorialMessage : MonoBehaviour
{
	public PPOpacityController opacityController;

	public string text { get; set; }

	/// <summary>True once the bubble is shown.</summary>
	public bool isVisible { get; private set; }

	private void Start()
	{
		isVisible = true;
	}

	public void Close()
	{
		isVisible = false;
		Destroy(gameObject);
	}
}

/// <summary>
/// A bubble anchored by a corner; right and down tell which way it opens.
/// </summary>
public class BattleTutorialMessageCorner : BattleTutorialMessage
{
	public bool right;
	public bool down;

	/// <summary>A state that holds until the user dismisses the bubble.</summary>
	public BattleTutorialState WaitTutorial()
	{
		throw new System.NotImplementedException("tutorials");
	}
}

/// <summary>
/// A bubble with an arrow pointing at its anchor.
/// </summary>
public class BattleTutorialMessageArrow : BattleTutorialMessageCorner
{
}
