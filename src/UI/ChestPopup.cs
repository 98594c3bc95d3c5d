public enum ChestPopupResult
{
	None,
	Gold,
	XP
}

/// <summary>
/// A found chest: the player takes the gold or the experience.
/// </summary>
public class ChestPopup : Popup
{
	/// <summary>
	/// Set by the button tapped.
	/// </summary>
	public ChestPopupResult result;

	public static ChestPopup Create(float z, int gold, int xp)
	{
		throw new System.NotImplementedException("world map");
	}
}
