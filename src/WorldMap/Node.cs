using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A place on the map. Its events fire when the hero arrives, its scripts are decorations or
/// behaviours, and its roads lead to the neighbour nodes.
/// </summary>
public class Node : WorldMapElement
{
	/// <summary>
	/// The node's spot sprite: the PPSprite of the node's object.
	/// </summary>
	protected PPSprite _sprite;

	/// <summary>
	/// Outgoing roads, by neighbour node.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<Node, Road> roads = new Dictionary<Node, Road>();

	/// <summary>
	/// The node's scripts, by name.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<string, NodeScript> scripts = new Dictionary<string, NodeScript>();

	/// <summary>
	/// The node's events in the order they fire.
	/// </summary>
	[System.NonSerialized]
	public NodeEvent[] events = new NodeEvent[0];

	/// <summary>
	/// The player taps it to walk there.
	/// </summary>
	[System.NonSerialized]
	public PPButtonBase button;

	public WorldMap map { get; set; }

	/// <summary>
	/// Joins the map: restores the node, its events (children named by event) and its scripts
	/// from mapState, the map's entry in the save, and wires the tap.
	/// </summary>
	public void Configure(WorldMap owner, JObject mapState)
	{
		map = owner;
		Restore(Child(mapState, name));
		events = GetComponentsInChildren<NodeEvent>();
		foreach (var e in events)
		{
			e.node = this;
			e.Restore(Child(mapState, name + "." + e.name));
		}
		foreach (var script in GetComponentsInChildren<NodeScript>())
		{
			scripts[script.name] = script;
			script.Restore(Child(mapState, name + "#" + script.name));
		}
		_sprite = GetComponent<PPSprite>();
		button = GetComponent<PPButtonBase>();
		if (!button)
			button = gameObject.AddComponent<PPButton>();
		button.Tap = b => map.TapNode(this);
	}

	/// <summary>
	/// Whether an event of the node would fire now.
	/// </summary>
	public bool hasEnabledEvents
	{
		get { return System.Array.Exists(events, e => e.isEnabled); }
	}

	/// <summary>
	/// The named script, or null.
	/// </summary>
	public NodeScript FindScript(string name)
	{
		NodeScript script;
		return scripts.TryGetValue(name, out script) ? script : null;
	}

	/// <summary>
	/// The named event, or null.
	/// </summary>
	public NodeEvent FindEvent(string name)
	{
		return System.Array.Find(events, e => e.name == name);
	}

	/// <summary>
	/// Shows the spot (hidden while disabled, with the sprite of the first enabled event) and the
	/// scripts.
	/// </summary>
	public void Refresh()
	{
		if (_sprite)
		{
			_sprite.opacity = isEnabled ? 1f : 0f;
			_sprite.Play(ResolveSpotSprite(System.Array.Find(events, e => e.isEnabled)));
		}
		foreach (var script in scripts.Values)
			script.Refresh();
	}

	/// <summary>
	/// The spot sprite that the node shows for the event (null when none): the event's own, else
	/// the node's start sprite.
	/// </summary>
	protected virtual string ResolveSpotSprite(NodeEvent e)
	{
		var sprite = e ? e.GetSpotSprite() : null;
		return string.IsNullOrEmpty(sprite) ? _sprite.startSprite : sprite;
	}
}
