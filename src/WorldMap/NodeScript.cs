/// <summary>
/// A decoration or behaviour of a node that the story switches on and off; kept in the save.
/// </summary>
public class NodeScript : WorldMapElement
{
	/// <summary>
	/// Shows the script when it is enabled, hides it when not.
	/// </summary>
	public virtual void Refresh()
	{
		gameObject.SetActive(isEnabled);
	}
}
