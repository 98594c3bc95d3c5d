/// <summary>
/// A message with one button.
/// </summary>
public class AlertPopup : Popup
{
	public static AlertPopup Create(float z, string text)
	{
		throw new System.NotImplementedException("world map");
	}
}
