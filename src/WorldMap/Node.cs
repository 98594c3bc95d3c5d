using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A place on the map. Its events fire when the hero arrives, its scripts are decorations or
/// behaviours, and its roads lead to the neighbour nodes.
/// </summary>
public class Node : MonoBehaviour
{
	/// <summary>
	/// The node's spot sprite.
	/// </summary>
	protected PPSprite _sprite;

	/// <summary>
	/// Outgoing roads, by neighbour node.
	/// </summary>
	public Dictionary<Node, Road> roads = new Dictionary<Node, Road>();

	/// <summary>
	/// The node's scripts, by name.
	/// </summary>
	public Dictionary<string, NodeScript> scripts = new Dictionary<string, NodeScript>();

	private bool _isEnabled;
	private JObject _config;

	public WorldMap map { get; set; }

	/// <summary>
	/// Visible and usable; kept in the save.
	/// </summary>
	public virtual bool isEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}

	/// <summary>
	/// The node's saved state, to read.
	/// </summary>
	public JObject config
	{
		get { return _config ?? (_config = new JObject()); }
	}

	/// <summary>
	/// The node's saved state, to write.
	/// </summary>
	public JObject configW
	{
		get { return config; }
	}

	/// <summary>
	/// The named script, or null.
	/// </summary>
	public NodeScript FindScript(string name)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// The named event, or null.
	/// </summary>
	public NodeEvent FindEvent(string name)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// The spot sprite that the node shows for the event.
	/// </summary>
	protected virtual string ResolveSpotSprite(NodeEvent e)
	{
		throw new System.NotImplementedException("world map");
	}
}
