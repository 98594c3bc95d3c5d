using UnityEngine;

/// <summary>
/// A message with one button that closes it.
/// </summary>
public class AlertPopup : Popup
{
	public string text;
	public PPButton okButton;

	public static AlertPopup Create(float z, string text)
	{
		var popup = Create<AlertPopup>(z);
		popup.text = text;
		popup.okButton = popup.AddButton("Ok", popup.Close);
		Debug.Log(text);
		return popup;
	}
}
