using System.Collections;
using System.Collections.Generic;
using Braveland.GameData;
using LitJson;
using UnityEngine;

/// <summary>
/// The world map of one scene: its nodes, the hero token, the story script, the map UI and the
/// popup prototypes. Maps of a book derive from it and hook into its configure, start and walk
/// steps.
/// </summary>
public class WorldMap : SingletonBehaviour<WorldMap>
{
	/// <summary>
	/// The scene that holds the world-map loader; every map change loads it, and the loader picks
	/// the map saved under "heroMap".
	/// </summary>
	public static string sceneName = "worldmap";

	/// <summary>
	/// Save variable that blocks further random events once one has fired. It is cleared when a
	/// map scene starts.
	/// </summary>
	public const string randomEventsWait = "randomEventsWait";

	public WorldMapView view;
	public WorldMapHero hero;
	public WorldMapScript script;

	public PPSpriteButton heroMenuButton;
	public PPSpriteButton settingsMenuButton;

	public RewardPopup rewardPopupPrototype;
	public ShopPopup shopPopupPrototype;
	public HeroPopup heroPopupPrototype;
	public ArmyPopup armyPopupPrototype;
	public Popup levelUpPopupPrototype;
	public BuyGamePopup buyGamePopupPrototype;

	/// <summary>
	/// The roads between the map's nodes.
	/// </summary>
	public Road[] roads;

	/// <summary>
	/// The node the hero starts on when the save names none (the first node when not set).
	/// </summary>
	public Node startNode;

	/// <summary>
	/// Story variables that, when true at the map's start, run their script methods.
	/// </summary>
	public WorldMapTrigger[] triggers;

	/// <summary>
	/// The story method (no parameter) run on the map's first start.
	/// </summary>
	public string intro;

	/// <summary>
	/// The hero's walking speed, in units a second.
	/// </summary>
	public float heroSpeed = 200f;

	/// <summary>
	/// The scene builder that made this map; its hierarchy holds the map's scene objects.
	/// </summary>
	[System.NonSerialized]
	public WorldMapSceneBuilder builder;

	/// <summary>
	/// The node the hero stands on, and the one it came from (the target of StepBack).
	/// </summary>
	public Node heroNode { get; protected set; }
	public Node heroNodePrev { get; protected set; }

	public bool mapControlsEnabled { get; private set; }

	private Node[] _nodes;
	private JObject _state;
	private bool _leaving;

	private IEnumerator Start()
	{
		Save.Current.Variables.Data[randomEventsWait] = false;
		EnableMapControls(false);
		if (heroMenuButton)
			heroMenuButton.Tap = OnHeroMenuTap;
		var configure = OnConfigure();
		if (configure != null)
			yield return configure;
		var start = OnStart();
		if (start != null)
			yield return start;
		Refresh();
		if (!_leaving)
			EnableMapControls(true);
	}

	/// <summary>
	/// Restores the nodes, events and scripts from the save and places the hero.
	/// </summary>
	protected virtual IEnumerator OnConfigure()
	{
		var data = Save.Current.WorldMap.data;
		_state = WorldMapElement.Child(data, Application.loadedLevelName);
		script.map = this;
		_nodes = GetComponentsInChildren<Node>();
		foreach (var node in _nodes)
			node.Configure(this, _state);
		foreach (var road in roads ?? new Road[0])
		{
			road.from.roads[road.to] = road;
			road.to.roads[road.from] = road;
		}
		heroNodePrev = FindNode(data.String("heroNodePrev"));
		heroNode = FindNode(data.String("heroNode")) ?? (startNode ? startNode : _nodes[0]);
		data["heroNode"] = heroNode.name;
		hero.node = heroNode;
		hero.position = heroNode.transform.position;
		Refresh();
		return null;
	}

	/// <summary>
	/// Processes the battle result, the variable triggers and the map intro.
	/// </summary>
	protected virtual IEnumerator OnStart()
	{
		var result = BattleScene.missionResult;
		BattleScene.missionResult = null;
		var e = result != null ? FindEvent(BattleScene.missionNode, BattleScene.missionEvent) : null;
		if (e)
		{
			var notification = e.ProcessNotification(result);
			if (notification != null)
				yield return notification;
			if (result.Bool("win") && !string.IsNullOrEmpty(e.onOutro))
				yield return script.Run(e.onOutro, e);
			var after = OnAfterNotifyEvents();
			if (after != null)
				yield return after;
		}
		foreach (var trigger in triggers ?? new WorldMapTrigger[0])
		{
			if (!Save.Current.Variables.Data.Bool(trigger.variable))
				continue;
			foreach (var method in trigger.methods)
				yield return script.Run(method, trigger.variable);
			if (_leaving)
				yield break;
		}
		if (!string.IsNullOrEmpty(intro) && !_state.Bool("introPlayed"))
		{
			_state["introPlayed"] = true;
			yield return script.Run(intro, null);
		}
	}

	/// <summary>
	/// Called as the hero steps onto node on the way to targetNode; a returned routine is run.
	/// </summary>
	protected virtual IEnumerator OnNodeStep(Node node, Node targetNode)
	{
		return null;
	}

	/// <summary>
	/// Called after each event of a node has fired.
	/// </summary>
	protected virtual IEnumerator OnAfterFireEvent(NodeEvent nodeEvent)
	{
		return null;
	}

	/// <summary>
	/// Called after the battle-result notifications have been processed.
	/// </summary>
	protected virtual IEnumerator OnAfterNotifyEvents()
	{
		return null;
	}

	/// <summary>
	/// Switches map input on or off, the hero and settings buttons included.
	/// </summary>
	public void EnableMapControls(bool enable)
	{
		mapControlsEnabled = enable;
		if (heroMenuButton)
			heroMenuButton.ShouldReceiveInput = enable;
		if (settingsMenuButton)
			settingsMenuButton.ShouldReceiveInput = enable;
	}

	/// <summary>
	/// While the map takes input, the hero button opens the hero popup.
	/// </summary>
	private void OnHeroMenuTap(PPButtonBase button)
	{
		if (!mapControlsEnabled)
			return;
		var popup = Instantiate(heroPopupPrototype, new Vector3(0f, 0f, 20f), Quaternion.identity);
		popup.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same as the player tapping the node: while the map takes input, the hero walks there along
	/// enabled nodes (the node it stands on fires again).
	/// </summary>
	public void TapNode(Node node)
	{
		if (!mapControlsEnabled || !node.isEnabled)
			return;
		var path = FindPath(heroNode, node);
		if (path != null)
			StartCoroutine(Walk(path, node));
	}

	public Node FindNode(string nodeName)
	{
		return System.Array.Find(_nodes, node => node.name == nodeName);
	}

	/// <summary>
	/// The named script of the named node, or null.
	/// </summary>
	public NodeScript FindScript(string nodeName, string scriptName)
	{
		var node = FindNode(nodeName);
		return node ? node.FindScript(scriptName) : null;
	}

	public NodeEvent FindEvent(string nodeName, string eventName)
	{
		var node = FindNode(nodeName);
		return node ? node.FindEvent(eventName) : null;
	}

	/// <summary>
	/// Redraws the nodes and visuals after their isEnabled changed.
	/// </summary>
	public void Refresh()
	{
		foreach (var node in _nodes)
			node.Refresh();
	}

	/// <summary>
	/// Moves the hero back to heroNodePrev.
	/// </summary>
	public void StepBack()
	{
		if (!heroNodePrev)
			return;
		SetHeroNode(heroNodePrev, null);
		hero.position = heroNode.transform.position;
	}

	public Chat OpenChat()
	{
		return Chat.Create();
	}

	/// <summary>
	/// Shows a message box; the routine ends when it is closed.
	/// </summary>
	public IEnumerator ShowMessage(string text)
	{
		var popup = AlertPopup.Create(20f, text);
		while (popup)
			yield return null;
	}

	/// <summary>
	/// Shows the reward popup with the sprite from bundle; label is the amount badge (none when
	/// null or empty). Ends when it is closed.
	/// </summary>
	public IEnumerator ShowReward(string text, PPSpriteBundle bundle, string sprite, string label = null)
	{
		var popup = Instantiate(rewardPopupPrototype, new Vector3(0f, 0f, 20f), Quaternion.identity);
		popup.text = text;
		popup.bundle = bundle;
		popup.sprite = sprite;
		popup.label = label;
		popup.gameObject.SetActive(true);
		while (popup)
			yield return null;
	}

	/// <summary>
	/// Opens the info popup of an item: its title and attribute icons.
	/// </summary>
	public Popup MakeItemInfo(Item item)
	{
		var icons = new List<ItemAttributeIcon>();
		item.FillAttributeIcons(icons);
		var text = item.title;
		foreach (var icon in icons)
			text += "\n" + icon.icon + " " + icon.value;
		return AlertPopup.Create(20f, text);
	}

	/// <summary>
	/// Stores the save and loads the scene; returns at once.
	/// </summary>
	public void LoadScreen(string sceneName)
	{
		_leaving = true;
		EnableMapControls(false);
		Save.Current.Store();
		Application.LoadLevel(sceneName);
	}

	/// <summary>
	/// Stores the save and loads the battle scene; the caller sets BattleScene.missionNode,
	/// missionEvent and checkpoint first.
	/// </summary>
	public void LoadBattle(string battleScene)
	{
		LoadScreen(battleScene);
	}

	private void SetHeroNode(Node node, Node previous)
	{
		heroNode = node;
		heroNodePrev = previous;
		hero.node = node;
		var data = Save.Current.WorldMap.data;
		data["heroNode"] = node.name;
		if (previous)
			data["heroNodePrev"] = previous.name;
		else
			data.Remove("heroNodePrev");
	}

	/// <summary>
	/// The nodes from the one after from to to, through enabled nodes; null when there is no way.
	/// </summary>
	private List<Node> FindPath(Node from, Node to)
	{
		var previous = new Dictionary<Node, Node> { { from, null } };
		var queue = new Queue<Node>();
		queue.Enqueue(from);
		while (queue.Count > 0)
		{
			var node = queue.Dequeue();
			if (node == to)
			{
				var path = new List<Node>();
				for (; node != from; node = previous[node])
					path.Insert(0, node);
				return path;
			}
			foreach (var next in node.roads.Keys)
			{
				if (next.isEnabled && !previous.ContainsKey(next))
				{
					previous[next] = node;
					queue.Enqueue(next);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the path node by node; the walk stops early on a node with an enabled event, whose
	/// events then fire.
	/// </summary>
	private IEnumerator Walk(List<Node> path, Node target)
	{
		EnableMapControls(false);
		hero.Play(true);
		foreach (var node in path)
		{
			yield return MoveHero(heroNode, node);
			SetHeroNode(node, heroNode);
			var step = OnNodeStep(node, target);
			if (step != null)
				yield return step;
			if (_leaving)
				yield break;
			if (node.hasEnabledEvents)
				break;
		}
		hero.Play(false);
		yield return FireEvents(heroNode);
		if (!_leaving)
			EnableMapControls(true);
	}

	private IEnumerator MoveHero(Node from, Node to)
	{
		var points = new List<Vector2>();
		Road road;
		if (from.roads.TryGetValue(to, out road) && road.bakedPath != null)
		{
			foreach (var point in road.bakedPath)
				points.Add((Vector2)road.from.transform.position + point);
			if (road.from != from)
				points.Reverse();
		}
		points.Add(to.transform.position);
		foreach (var point in points)
		{
			while (hero.position != point)
			{
				var delta = point - hero.position;
				var step = heroSpeed * Time.deltaTime;
				hero.position = delta.magnitude <= step ? point : hero.position + delta * (step / delta.magnitude);
				yield return null;
			}
		}
	}

	/// <summary>
	/// Fires the node's events in order, each if it is enabled when reached, until one sets
	/// stopExecution or the map is left.
	/// </summary>
	private IEnumerator FireEvents(Node node)
	{
		foreach (var e in node.events)
		{
			if (!e.isEnabled)
				continue;
			e.stopExecution = false;
			yield return e.Fire();
			if (_leaving)
				yield break;
			var after = OnAfterFireEvent(e);
			if (after != null)
				yield return after;
			if (e.stopExecution)
				break;
		}
		Refresh();
	}
}

/// <summary>
/// A story variable and the script methods that it runs, given its name, when it is true at the
/// map's start.
/// </summary>
[System.Serializable]
public class WorldMapTrigger
{
	public string variable;
	public string[] methods;
}
