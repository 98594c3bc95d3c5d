using UnityEngine;

/// <summary>
/// A reward with an icon and an amount badge, closed by its button.
/// </summary>
public class RewardPopup : Popup
{
	public string text;
	public PPSpriteBundle bundle;
	public string sprite;
	public string label;

	protected override void OnConfigure()
	{
		AddButton("Ok", Close);
		Debug.Log(text + " [" + sprite + (string.IsNullOrEmpty(label) ? "" : " " + label) + "]");
	}
}
