using System.Collections;
using LitJson;

/// <summary>
/// Something that happens when the hero arrives on a node. The node's events fire in order;
/// an event that sets stopExecution ends the node's remaining events.
/// </summary>
public class NodeEvent : WorldMapElement
{
	/// <summary>
	/// The story method that the event runs when it fires, given the event.
	/// </summary>
	[WorldMapEvent(typeof(NodeEvent))]
	public string onEvent;

	/// <summary>
	/// The story method that the map runs, given the event, after a battle of this event was won.
	/// </summary>
	[WorldMapEvent(typeof(NodeEvent))]
	public string onOutro;

	public Node node { get; set; }

	/// <summary>
	/// Set by the event to stop the rest of the node's events.
	/// </summary>
	public bool stopExecution { get; set; }

	/// <summary>
	/// Runs the event when the hero arrives on the node.
	/// </summary>
	public virtual IEnumerator Fire()
	{
		if (!string.IsNullOrEmpty(onEvent))
			yield return node.map.script.Run(onEvent, this);
	}

	/// <summary>
	/// Takes the result of the battle this event started ({"win": bool}): a won event is done; after
	/// a loss the hero steps back off the node.
	/// </summary>
	public virtual IEnumerator ProcessNotification(JValue notification)
	{
		if (notification.Bool("win"))
			isEnabled = false;
		else if (node.map.hero.node == node)
			node.map.StepBack();
		yield break;
	}

	/// <summary>
	/// The sprite the node spot shows for this event; null keeps the node's own.
	/// </summary>
	public virtual string GetSpotSprite()
	{
		return null;
	}
}
