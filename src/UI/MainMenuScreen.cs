using UnityEngine;

/// <summary>
/// The main menu.
/// </summary>
public class MainMenuScreen : MonoBehaviour
{
	public PPBackgroundArea background;
	public PPButtonBase settingsButton;

	/// <summary>
	/// The book's own set-up of the menu.
	/// </summary>
	protected virtual void ConfigureSpecial()
	{
	}
}
