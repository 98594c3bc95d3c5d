/// <summary>
/// A reward with an icon and an amount badge.
/// </summary>
public class RewardPopup : Popup
{
}
