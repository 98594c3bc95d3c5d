/// <summary>
/// The settings of the main menu.
/// </summary>
public class MainMenuSettingsPopup : Popup
{
}
