using System.Collections;

public enum PromptPopupResult
{
	/// <summary>
	/// Closed without an answer.
	/// </summary>
	Dismissed,
	Yes,
	No
}

/// <summary>
/// A yes/no question.
/// </summary>
public class PromptPopup : Popup
{
	/// <summary>
	/// Set by the button tapped.
	/// </summary>
	public PromptPopupResult result;

	public static PromptPopup Create(float z, string text)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Ends when the popup has closed.
	/// </summary>
	public IEnumerator WaitForResult()
	{
		throw new System.NotImplementedException("world map");
	}
}
