using UnityEngine;

/// <summary>
/// The game logo of the main menu.
/// </summary>
public class MainMenuLogo : MonoBehaviour
{
	/// <summary>
	/// Fits the logo to the screen.
	/// </summary>
	public virtual void ConfigureScale()
	{
	}

	private void Start()
	{
		ConfigureScale();
	}
}
