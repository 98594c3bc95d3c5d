using System.Collections;
using UnityEngine;

public enum PromptPopupResult
{
	Dismissed,
	Yes,
	No
}

/// <summary>
/// A question with a yes and a no button; the button tapped sets the result and closes it.
/// </summary>
public class PromptPopup : Popup
{
	public string text;
	public PromptPopupResult result;

	public static PromptPopup Create(float z, string text)
	{
		var popup = Create<PromptPopup>(z);
		popup.text = text;
		popup.AddButton("Yes", b => popup.Answer(b, PromptPopupResult.Yes));
		popup.AddButton("No", b => popup.Answer(b, PromptPopupResult.No));
		Debug.Log(text + " [yes | no]");
		return popup;
	}

	private void Answer(PPButtonBase button, PromptPopupResult answer)
	{
		result = answer;
		Close(button);
	}

	/// <summary>
	/// Ends when the popup is closed.
	/// </summary>
	public IEnumerator WaitForResult()
	{
		while (this)
			yield return null;
	}
}
