/// <summary>
/// Shown for each level the player gains; levels the player up when it opens.
/// </summary>
public class LevelUpPopup : Popup
{
	protected override void OnOpen()
	{
		throw new System.NotImplementedException("world map");
	}
}
