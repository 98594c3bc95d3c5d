using System.Collections;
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

	/// <summary>
	/// Restores the nodes, events and scripts from the save and places the hero.
	/// </summary>
	protected virtual IEnumerator OnConfigure()
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Processes the battle result, the variable triggers and the map intro.
	/// </summary>
	protected virtual IEnumerator OnStart()
	{
		throw new System.NotImplementedException("world map");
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
	/// Same as the player tapping the node: the hero walks there.
	/// </summary>
	public void TapNode(Node node)
	{
		throw new System.NotImplementedException("world map");
	}

	public Node FindNode(string nodeName)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// The named script of the named node, or null.
	/// </summary>
	public NodeScript FindScript(string nodeName, string scriptName)
	{
		throw new System.NotImplementedException("world map");
	}

	public NodeEvent FindEvent(string nodeName, string eventName)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Redraws the nodes and visuals after their isEnabled changed.
	/// </summary>
	public void Refresh()
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Moves the hero back to heroNodePrev.
	/// </summary>
	public void StepBack()
	{
		throw new System.NotImplementedException("world map");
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
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Shows the reward popup with the sprite from bundle; label is the amount badge (none when
	/// null or empty).
	/// </summary>
	public IEnumerator ShowReward(string text, PPSpriteBundle bundle, string sprite, string label = null)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Opens the info popup of an item.
	/// </summary>
	public Popup MakeItemInfo(Item item)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Stores the save and loads the scene; returns at once.
	/// </summary>
	public void LoadScreen(string sceneName)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Stores the save and loads the battle scene; the caller sets BattleScene.missionNode,
	/// missionEvent and checkpoint first.
	/// </summary>
	public void LoadBattle(string battleScene)
	{
		throw new System.NotImplementedException("world map");
	}
}
