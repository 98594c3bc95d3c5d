/// <summary>
/// A battle: a pre-battle story method that may cancel it, the battle, and an outro after a win.
/// </summary>
public class BattleEvent : NodeEvent
{
	private bool _cancel;

	public void Cancel()
	{
		_cancel = true;
	}
}
