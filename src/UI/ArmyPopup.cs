/// <summary>
/// The army.
/// </summary>
public class ArmyPopup : Popup
{
}
