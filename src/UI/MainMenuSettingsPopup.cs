/// <summary>
/// The settings of the main menu.
/// </summary>
public class MainMenuSettingsPopup : Popup
{
	public PPButton closeButton;

	protected override void OnConfigure()
	{
		closeButton = AddButton("Close", Close);
	}
}
