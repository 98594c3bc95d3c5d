/// <summary>
/// The hero's items and equipment.
/// </summary>
public class HeroPopup : Popup
{
}
