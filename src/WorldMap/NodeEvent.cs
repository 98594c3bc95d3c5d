using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Something that happens when the hero arrives on a node. The node's events fire in order;
/// an event that sets stopExecution ends the node's remaining events.
/// </summary>
public class NodeEvent : MonoBehaviour
{
	private bool _isEnabled;
	private JObject _config;

	public Node node { get; set; }

	/// <summary>
	/// Kept in the save; events switch themselves off once done.
	/// </summary>
	public bool isEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}

	/// <summary>
	/// Set by the event to stop the rest of the node's events.
	/// </summary>
	public bool stopExecution { get; set; }

	/// <summary>
	/// The event's saved state, to read.
	/// </summary>
	public JObject config
	{
		get { return _config ?? (_config = new JObject()); }
	}

	/// <summary>
	/// The event's saved state, to write.
	/// </summary>
	public JObject configW
	{
		get { return config; }
	}

	/// <summary>
	/// Runs the event when the hero arrives on the node.
	/// </summary>
	public virtual IEnumerator Fire()
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Takes the result of the battle this event started ({"win": bool}).
	/// </summary>
	public virtual IEnumerator ProcessNotification(JValue notification)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// The sprite the node spot shows for this event.
	/// </summary>
	public virtual string GetSpotSprite()
	{
		throw new System.NotImplementedException("world map");
	}
}
