/// <summary>
/// The offer to buy the full game.
/// </summary>
public class BuyGamePopup : Popup
{
}
