using UnityEngine;

/// <summary>
/// The ad shown in the main menu after a book has been finished.
/// </summary>
public class MainMenuBookAd : MonoBehaviour
{
	/// <summary>
	/// Show the ad on the next main-menu load.
	/// </summary>
	public static bool show;
}
