using System.Collections.Generic;
using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using RalteNex;
using UnityEngine;
using Book3Player = Braveland.Book3.GameData.Player;

// Builds a battle scene in code the way the engine loads one (the field's tiles, the courage
// button and its parts, the chapter's battle script, the stacks on their tiles) and plays it
// through the scene's own turn loop.
public class BattleSceneBuilder {
  public readonly BattleScene scene;
  public readonly BattleSceneMechanicsScript script;
  private readonly List<BattleSceneStack> _stacks = new List<BattleSceneStack>();

  // A new game of this chapter in slot 0 with 100 leadership, these skills, seeded randomness
  // and no reports.
  public static Book3Player NewGame(params string[] skills) {
    Random.seed = 7;
    BattleScene.missionResult = null;
    ProductsManager.CurrentProductId = 2;
    Achievements.Load();
    var player = (Book3Player)Save.NewGame(0).Player;
    player.AttributeBonuses[PlayerAttribute.Leadership] = 100;
    foreach (var skill in skills) player.Skills.Add(skill);
    AchievementManager.reports.Clear();
    return player;
  }

  public BattleSceneBuilder(int width = 6, int height = 3) {
    var go = new GameObject("Battle");
    scene = go.AddComponent<BattleScene>();
    scene.script = script = go.AddComponent<BattleSceneMechanicsScript>();
    var field = scene.field = new GameObject("Field").AddComponent<Field>();
    field.tilesWidth = width;
    field.tilesHeight = height;
    field.tiles = new FieldTile[width, height];
    for (var x = 0; x < width; x++) {
      for (var y = 0; y < height; y++) {
        var tile = field.tiles[x, y] = new GameObject("Tile").AddComponent<FieldTile>();
        tile.index = new IntVector2(x, y);
        tile.transform.position = new Vector3(100f * x + 50f * (y % 2), 87f * y, 0f);
      }
    }
    var button = new GameObject("RageButton").AddComponent<Braveland.Book3.RageButton>();
    scene.rageButton = button;
    button.waiter = Part<PPSprite>(button, "Waiter");
    button.statusSprite = Part<PPSprite>(button, "Status");
    button.iconSprite = Part<PPSprite>(button, "Icon");
    button.iconSprite.startSprite = "spirit_icon";
    button.underlaySprite = Part<PPSprite>(button, "Underlay");
    button.countTextMesh = Part<PPTextMesh>(button, "Count");
    button.generateRageAnimation = Part<CourageCounterAnimation>(button, "Generate");
  }

  private static T Part<T>(Component parent, string name) where T : Component {
    var part = new GameObject(name).AddComponent<T>();
    part.transform.parent = parent.transform;
    return part;
  }

  public FieldTile Tile(int x, int y) { return scene.field.tiles[x, y]; }

  public Braveland.Book3.BattlePlayer user { get { return (Braveland.Book3.BattlePlayer)scene.userPlayer; } }

  public WaitingForPlayerActionState state { get { return scene.actionState; } }

  // A stack of the creature from Resources "Creatures/<className>" on tile (x, y).
  public BattleSceneBuilder Add(string className, int count, int x, int y, PlayerSide side = PlayerSide.Right) {
    var creature = Resources.Load<Creature>("Creatures/" + className);
    _stacks.Add(new BattleSceneStack { creature = creature, tile = Tile(x, y), count = count, side = side });
    return this;
  }

  // A stack of a live copy of the creature, which the scene takes as it is; scripts name it.
  public Creature Live(string className, int count, int x, int y, PlayerSide side = PlayerSide.Right) {
    var creature = Object.Instantiate(Resources.Load<Creature>("Creatures/" + className));
    _stacks.Add(new BattleSceneStack { creature = creature, tile = Tile(x, y), count = count, side = side });
    return creature;
  }

  // The hero through its slot, as the chapter's battle scenes place it.
  public BattleSceneBuilder AddHero(int x, int y) {
    var slot = new GameObject("HeroSlot").AddComponent<HeroPirateSlot>();
    slot.heroPrototype = Resources.Load<Creature>("Creatures/HeroPirate");
    _stacks.Add(new BattleSceneStack { builder = slot, tile = Tile(x, y), side = PlayerSide.Left });
    return this;
  }

  // Starts the battle and plays until the user's first choice (or only starts it).
  public BattleSceneBuilder Start(bool input = true) {
    scene.stacks = _stacks.ToArray();
    if (input) Input();
    return this;
  }

  // Every stack of the class, living or dead, in the order it joined.
  public CreatureStack Stack(string className, int nth = 0) {
    var all = scene.userPlayer.totalArmy.Concat(scene.cpuPlayer.totalArmy);
    return all.Where(s => s.creature.metadata.className == className).ElementAt(nth);
  }

  // Runs frames until the scene waits for the user's choice or the result popup is open.
  public bool Input() {
    return EngineLoop.RunUntil(() => state != null && state.isWaiting && state.stack.player == scene.userPlayer
        || Popup.top is AlertPopup, 3000);
  }

  // Ends the turns of the user's stacks until the stack of this class has its turn.
  public void TurnOf(string className) {
    while (state.stack.creature.metadata.className != className) {
      state.EndTurn();
      Input();
    }
  }

  // Opens the spells popup with the courage button and taps the spell; a targeted spell is then
  // aimed at the tile. Runs until the next choice.
  public void Cast(string className, FieldTile target = null) {
    state.PressRageButton();
    EngineLoop.Run(2);
    user.currentSpellsPopup.spellButtons.First(b => b.name == className).SimulateTap();
    Input();
    if (target) {
      state.Act(target);
      Input();
    }
  }

  // Taps the result popup's button and runs the scene change.
  public void CloseResult() {
    ((AlertPopup)Popup.top).okButton.SimulateTap();
    EngineLoop.Run(3);
  }
}
