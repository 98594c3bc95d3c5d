using System.Collections;

/// <summary>
/// A script-only event: its story method runs, and Cancel leaves the event unresolved so that it
/// can fire again later.
/// </summary>
public class CustomEvent : NodeEvent
{
	/// <summary>
	/// A finished event stays enabled, as an offer that can be taken again (the Barbados druid).
	/// </summary>
	public bool stayEnabled;

	private bool _cancel;

	public override IEnumerator Fire()
	{
		_cancel = false;
		yield return base.Fire();
		// A cancelled event stays enabled and ends the node; a finished one is done unless it stays.
		if (_cancel)
			stopExecution = true;
		else if (!stayEnabled)
			isEnabled = false;
	}

	public void Cancel()
	{
		_cancel = true;
	}
}
