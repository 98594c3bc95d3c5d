/// <summary>
/// A script-only event: its story method runs, and Cancel leaves the event unresolved so that it
/// can fire again later.
/// </summary>
public class CustomEvent : NodeEvent
{
	private bool _cancel;

	public void Cancel()
	{
		_cancel = true;
	}
}
