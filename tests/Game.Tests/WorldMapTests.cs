/*
 * Drives the world map from its scene through the MapScene helpers: each test starts a new game,
 * registers a map layout of nodes joined by roads with events on them, enters it by map id and
 * node, then taps nodes and popups and steps the engine until map controls come back. Enter() with
 * no arguments loads the map again from the save, which is how the tests check what persists.
 * Arrive follows each scene change, such as a port or a battle, and hands back the map to keep
 * working with. Battle results come from a lambda, so one test can lose a battle and then win it.
 */
using System.Linq;
using Braveland.Book3;
using Braveland.Book3.UI;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using Book3Player = Braveland.Book3.GameData.Player;

// W1-W4, W9: the world map run from its scene: the loader, the builder, the hero walking to
// tapped nodes and the events there, battles that come back, and the map's HUD.
public class WorldMapTests {
  public WorldMapTests() {
    // xUnit builds a new instance for every test, so each test starts from a reset engine loop.
    EngineLoop.Reset();
  }

  [Fact]
  public void W1_MessageEventShowsTextRunsScriptAndOpensTheWay() {
    NewGame().Variables.Data[WorldMap.randomEventsWait] = true;
    Register<WorldMapScript_Pogo>("pogo", map => {
      // B sits at x = 100 on a road from A at x = 0; the hero's position at B is checked below as
      // (100, 0).
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      var message = Event<MessageEvent>(b, "Message");
      message.text = "A bottle on the sand";
      message.onComplete = "ChatZZZ1ChestFirst";
      // The trailing false keeps C closed until the message's enableNodes opens it.
      message.enableNodes = new[] { Node(map, "C", 200f, b, false) };
    });
    var map = Enter("pogo", "A");
    Assert.False(Save.Current.Variables.Data.Bool(WorldMap.randomEventsWait));
    Tap(map.FindNode("B"));
    Assert.Equal("A bottle on the sand", Tap<AlertPopup>().text);
    // The script name ChatZZZ1ChestFirst comes back as a chat line keyed B3ChatPogo.ChestFirst.1,
    // spoken with the captain's face.
    Assert.Equal("face_hero_captain: B3ChatPogo.ChestFirst.1", Line());
    Until(() => map.mapControlsEnabled);
    Assert.True(map.hero.position == new Vector2(100f, 0f));
    Assert.True(map.FindNode("C").isEnabled);

    // The map comes back as it was left: the hero on B, the message done, C open.
    map = Enter();
    Assert.Equal("B", map.hero.node.name);
    Assert.False(map.FindEvent("B", "Message").isEnabled);
    Assert.True(map.FindNode("C").isEnabled);
  }

  [Fact]
  public void W2_ChestEventGivesItemElseGoldOrXPWithLevelUps() {
    NewGame();
    var slot = FilledSlot("chest");
    // The item the slot generates is fetched up front so the test can compare identity with what
    // lands in the inventory.
    var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem(slot);
    var player = Book3Player.Current;
    player.Skills.Add("EnduranceStudy");
    Register<WorldMapScript>("pogo", map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      Event<ChestEvent>(b, "Chest").slot = slot;
      var c = Node(map, "C", 200f, b);
      var xp = Event<ChestEvent>(c, "Chest");
      // Fixed ranges make the result exact: 1905 XP and 99 gold before rounding.
      xp.minXP = xp.maxXP = 1905;
      xp.minGold = xp.maxGold = 99;
      var gold = Event<ChestEvent>(Node(map, "D", 300f, c), "Chest");
      gold.minGold = gold.maxGold = 99;
    });
    var map = Enter("pogo", "A");
    Tap(map.FindNode("B"));
    Assert.Equal(item.iconSprite, Tap<RewardPopup>().sprite);
    Until(() => map.mapControlsEnabled);
    Assert.Same(item, player.Items.Single().Item);

    // No slot: the choice rounds down to tens; EnduranceStudy adds 10 % XP, 1900 + 190 = 2090,
    // two levels, each with its popup.
    Tap(map.FindNode("C"));
    var chest = Tap<ChestPopup>("XP");
    // The popup offers both rewards, 90 gold and 2090 XP, and the test picks XP.
    Assert.Equal((90, 2090), (chest.gold, chest.xp));
    Tap<LevelUpPopup>();
    Tap<LevelUpPopup>();
    Until(() => map.mapControlsEnabled);
    // Only XP was taken, so XP equals the boosted amount of 2090.
    Assert.Equal((3, 4, 2090), (player.Level, player.AvailableSkillPoints, player.XP));

    var gold = player.Gold;
    Tap(map.FindNode("D"));
    Tap<ChestPopup>("Gold");
    Until(() => map.mapControlsEnabled);
    // The same 99 gold rounds down to 90 when taken, and the chest is spent afterwards.
    Assert.Equal(gold + 90, player.Gold);
    Assert.False(map.FindEvent("D", "Chest").isEnabled);
  }

  [Fact]
  public void W3_PortEventStoresAndLoadsTheGlobalMap() {
    NewGame();
    Register<WorldMapScript>("pogo", map => {
      Event<PortEvent>(Node(map, "B", 100f, Node(map, "A", 0f)), "Port").globalNode = "g_pogo";
    });
    Register<WorldMapScript>("global", map => Node(map, "g_pogo", 50f, Node(map, "g_belberen", 0f)));
    var map = Enter("pogo", "A");
    // A node with a port event is drawn with the port sprite.
    Assert.Equal("spot_port", map.FindNode("B").GetComponent<PPSprite>().currentSprite);
    Tap(map.FindNode("B"));
    var global = Arrive(map);
    Assert.Equal("worldmap_global", Application.loadedLevelName);
    Assert.Equal("g_pogo", global.heroNode.name);
    // Slot 0 holds the stored world map position, so the global map and its node survive a reload.
    var stored = Save.PeekSaveAtSlot(0).WorldMap.data;
    Assert.Equal(("global", "g_pogo"), (stored.String("heroMap"), stored.String("heroNode")));
  }

  [Fact]
  public void W4_RandomEventBattleResultComesBackAsLossThenWin() {
    NewGame();
    var win = false;
    Battle("b3_battle", () => win);
    Register<WorldMapScript_Pogo>("pogo", map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      Child<NodeScript>(b, "Sabre").isEnabled = true;
      var e = Event<RandomEvent>(b, "Random");
      e.battle = "b3_battle";
      // With gold and nothing both at zero, the random event can only lead to the battle.
      e.goldProbability = e.nothingProbability = 0f;
      e.onOutro = "ChatH1SabreBattleOutro";
      e.enableNodes = new[] { Node(map, "C", 200f, b, false) };
    });
    var map = Enter("pogo", "A");
    Tap(map.FindNode("B"));
    Tap<PromptPopup>("Yes");
    Tap<AlertPopup>();
    map = Arrive(map);
    // The battle scene knows which node and event started it; no result is set while coming back
    // from a loss.
    Assert.Equal(("B", "Random"), (BattleScene.missionNode, BattleScene.missionEvent));
    Assert.Null(BattleScene.missionResult);
    // Lost: the hero is back on A; the event waits with its battle, no prompt the next time.
    Until(() => map.mapControlsEnabled);
    Assert.Equal("A", map.heroNode.name);
    // isBattle stays set after the loss, which is why the second tap gets only the alert and no
    // prompt.
    Assert.True(map.FindEvent("B", "Random").config.Bool("isBattle"));

    win = true;
    Tap(map.FindNode("B"));
    Tap<AlertPopup>();
    map = Arrive(map);
    Assert.Equal("face_hero_captain: B3ChatPogo.SabreBattleOutro.1", Line());
    Tap<RewardPopup>();
    Until(() => map.mapControlsEnabled);
    // The reward after the win is the only item the new game holds.
    Assert.Equal("WeaponPOld", Save.Current.Player.Items.Single().Item.name);
    // The Sabre child on B is hidden once the battle is won.
    Assert.False(map.FindScript("B", "Sabre").gameObject.activeSelf);
    Assert.False(map.FindEvent("B", "Random").isEnabled);
    Assert.False(map.FindEvent("B", "Random").config.Bool("isBattle"));
    Assert.True(map.FindNode("C").isEnabled);
    Assert.Equal("B", map.heroNode.name);
  }

  [Fact]
  public void W4_RandomEventItemGoldNothingOrCancel() {
    NewGame();
    var slot = FilledSlot("random");
    var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem(slot);
    Register<WorldMapScript>("pogo", map => {
      var node = Node(map, "A", 0f);
      foreach (var name in new[] { "Item", "Gold", "Nothing", "Cancel" }) {
        // Each node is placed 100 past the previous one and linked to it, giving A, Item, Gold,
        // Nothing, Cancel in a line.
        node = Node(map, name, node.transform.position.x + 100f, node);
        var e = Event<RandomEvent>(node, "Random");
        e.slot = name == "Item" ? slot : null;
        e.minGold = e.maxGold = name == "Gold" ? 57 : 0;
        // Only the Gold node can pay out; every other node has a nothing chance of 1.
        e.nothingProbability = name == "Gold" ? 0f : 1f;
      }
    });
    var map = Enter("pogo", "A");
    Tap(map.FindNode("Item"));
    Tap<PromptPopup>("Yes");
    Tap<RewardPopup>();
    var gold = Save.Current.Player.Gold;
    Tap(map.FindNode("Gold"));
    Tap<PromptPopup>("Yes");
    Assert.Equal("chest", Tap<RewardPopup>().sprite);
    // 57 gold rounds down to tens, paying 50.
    Assert.Equal(gold + 50, Save.Current.Player.Gold);
    Tap(map.FindNode("Nothing"));
    Tap<PromptPopup>("Yes");
    Tap<AlertPopup>();
    Tap(map.FindNode("Cancel"));
    // Declining leaves the event enabled and the hero where it was, on Nothing.
    Tap<PromptPopup>("No");
    Until(() => map.mapControlsEnabled);
    // Single() also shows that the Gold and Nothing events added no item.
    Assert.Same(item, Save.Current.Player.Items.Single().Item);
    Assert.Equal("Nothing", map.heroNode.name);
    Assert.True(map.FindEvent("Cancel", "Random").isEnabled);
    Assert.False(map.FindEvent("Nothing", "Random").isEnabled);
  }

  [Fact]
  public void W9_MapSceneBuiltWithHudIntroOnceAndItemsTutorial() {
    NewGame(tutorials: true);
    var slot = FilledSlot("chest");
    Register<WorldMapScript_Pogo>("pogo", map => {
      map.intro = "ChatH1Intro";
      // The start node is where an unknown map id sends the hero.
      map.startNode = Node(map, "10_1", 0f);
      Child<NodeScript>(map.startNode, "TutorialArrow");
      Event<ChestEvent>(Node(map, "B", 100f, map.startNode), "Chest").slot = slot;
      var icons = Child<WorldMapGlobalEffectIcons>(map, "Effects");
      icons.blessing = Child<PPOpacityController>(icons, "Blessing");
      icons.curse = Child<PPOpacityController>(icons, "Curse");
    });
    // An unknown map id falls back to pogo at its start node; the visit counts once.
    var map = Enter("atlantis", "B");
    Assert.Equal("worldmap_pogo", Application.loadedLevelName);
    Assert.Equal("10_1", map.heroNode.name);
    // Entering once yields exactly one achievement report.
    Assert.Equal("traveler", AchievementManager.reports.Single().id);
    // The map's hero button is the one the builder made for its UI.
    Assert.Same(((Braveland.Book3.WorldMapSceneBuilder)map.builder).ui.heroMenuButton, map.heroMenuButton);

    // The intro runs as three chat lines, read one by one before the controls come back.
    Assert.Equal("B3ChatPogo.Intro.1", Line());
    Line();
    Line();
    Until(() => map.mapControlsEnabled);
    Assert.True(map.FindScript("10_1", "TutorialArrow").gameObject.activeSelf);

    var icons = map.GetComponentInChildren<WorldMapGlobalEffectIcons>();
    Book3Player.Current.HasCurse = true;
    Book3Player.Current.HasBlessing = true;
    // The HUD icons follow the player's flags: both fully shown once curse and blessing are set.
    Assert.Equal((1f, 1f), (icons.blessing.opacity, icons.curse.opacity));

    // The first new item starts the items tutorial: only the hero button works until the hero
    // popup has been seen and closed.
    Tap(map.FindNode("B"));
    Tap<RewardPopup>();
    Until(() => map.itemsTutorial);
    Assert.False(map.mapControlsEnabled || map.settingsMenuButton.acceptsTap);
    // SimulateTap returns true, showing the hero button still takes taps while everything else is
    // blocked.
    Assert.True(map.heroMenuButton.SimulateTap());
    Tap<HeroPopup>();
    Until(() => map.mapControlsEnabled);
    // Seeing the hero popup marks the new item as no longer new.
    Assert.False(Save.Current.Player.Items.Single().IsNew);

    map = Enter();
    // Five frames after re-entering, no chat has started, so the intro does not play a second
    // time.
    EngineLoop.Run(5);
    Assert.True(map.mapControlsEnabled);
    Assert.Null(Chat.current);
  }

  [Fact]
  public void TriggersRunTheirStoryMethodsWithTheVariableAtTheStart() {
    NewGame();
    // Set before entering so the drift trigger fires as the map starts.
    Save.Current.Variables.Data["sea_drift"] = true;
    new GameObject("Debug").AddComponent<WorldMapDebugExtras>().OnButtonIslandsTap();
    Register<WorldMapScript_Global>("global", map => {
      var script = (WorldMapScript_Global)map.script;
      var pogo = Node(map, "g_pogo", 0f);
      Child<VisualScript>(pogo, "Visual").visual = Child<PPOpacityController>(pogo, "Island");
      Node(map, "g_belberen", 300f, pogo, false);
      Node(map, "g_breton", 400f, pogo);
      Node(map, "g_efa", 500f, pogo);
      script.raftStart = Node(map, "raft_start", 0f);
      script.raftFinish = Node(map, "raft_finish", 100f);
      // The road runs back from raft_finish to raft_start along a baked path of length 100.
      map.roads = map.roads.Append(new Road { from = script.raftFinish, to = script.raftStart,
          bakedPath = new[] { Vector2.zero, new Vector2(-60f, 0f), new Vector2(-100f, 0f) }, bakedLength = 100f }).ToArray();
      // Triggers are listed in order; sea_norfolk has no methods to run.
      map.triggers = new[] {
        new WorldMapTrigger { variable = "sea_norfolk", methods = new string[0] },
        new WorldMapTrigger { variable = "sea_breton", methods = new[] { "PreOpenBreton", "OpenBreton" } },
        new WorldMapTrigger { variable = "sea_drift", methods = new[] { "ConfigureDrift", "Drift" } },
        new WorldMapTrigger { variable = "sea_efa", methods = new[] { "OpenEfa" } },
      };
    });
    var map = Enter("global", "g_pogo");
    Assert.Equal("face_shipboy: B3Chat.Global.OpenBreton.1", Line());
    Line();
    // The drift puts the hero on the raft sprite and moves it past x = 50.
    Until(() => map.hero.GetComponent<PPSprite>().currentSprite == "raft");
    Until(() => map.hero.position.x > 50f);
    Assert.True(map.FindNode("g_belberen").isEnabled);
    Until(() => Application.loadedLevelName == "worldmap_belberen");

    var variables = Save.PeekSaveAtSlot(0).Variables.Data;
    // The Breton and drift variables are cleared after their methods ran, belberen_raft is set,
    // and sea_efa is still set once belberen has loaded.
    Assert.Equal((false, false, true, true), (variables.Bool("sea_breton"), variables.Bool("sea_drift"),
        variables.Bool("belberen_raft"), variables.Bool("sea_efa")));
    map = Enter("global", "g_pogo");
    Until(() => map.mapControlsEnabled);
    // On return the island visual is fully shown and the hero no longer uses the raft sprite.
    Assert.Equal(1f, ((VisualScript)map.FindScript("g_pogo", "Visual")).visual.opacity);
    Assert.Null(map.hero.GetComponent<PPSprite>().currentSprite);
  }

  [Fact]
  public void EventsFireInOrderAndCancelsKeepThem() {
    NewGame();
    // The item the mercenary battle is expected to give.
    var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem("headhunt1");
    Battle("b3_battle", () => true);
    Register<WorldMapScript_Breton>("breton", map => {
      var a = Node(map, "A", 0f);
      Node(map, "Closed", -100f, a, false);
      var b = Node(map, "B", 100f, a);
      Event<CustomEvent>(b, "Chat").onEvent = "ChatH3ContractMercenaryChat";
      // The battle starts disabled; only the chat, once the bounty is set, turns it on.
      var battle = Event<BattleEvent>(b, "Battle", false);
      battle.battle = "b3_battle";
      battle.onEvent = "ChatH3ContractMercenaryBattle";
      battle.onOutro = "ChatH3ContractMercenaryBattleOutro";
      var bandits = Event<BattleEvent>(Node(map, "C", 200f, b), "Battle");
      bandits.onEvent = "ChatH3SouthBanditsInForest";
    });
    var map = Enter("breton", "A");
    Tap(map.FindNode("Closed"));
    EngineLoop.Run(5);
    Assert.Equal(("A", true), (map.heroNode.name, map.mapControlsEnabled));

    // Walking to C stops on B, whose event runs and cancels: it stays, and so does the hero.
    Tap(map.FindNode("C"));
    Assert.Equal("face_mercenary: B3ChatBreton.ContractMercenaryChat.1", Line());
    Until(() => map.mapControlsEnabled);
    Assert.Equal("B", map.heroNode.name);
    Assert.True(map.FindEvent("B", "Chat").isEnabled);

    // With the bounty the chat enables the battle, which fires right after it.
    Save.Current.Variables.Data["BountyBreton"] = true;
    Tap(map.FindNode("B"));
    // The chat line comes first, then the battle's own lines, then the battle scene.
    Line();
    Assert.Equal("face_hero_captain: B3ChatBreton.ContractMercenaryBattle.1", Line());
    Line();
    map = Arrive(map);
    Tap<RewardPopup>();
    Until(() => map.mapControlsEnabled);
    Assert.False(map.FindEvent("B", "Chat").isEnabled || map.FindEvent("B", "Battle").isEnabled);
    Assert.Same(item, Save.Current.Player.Items.Single().Item);
    // Fulfilled contracts are recorded as node name and event name joined by a dot.
    Assert.True(Save.Current.Variables.Data.Array("contractsFulfilled").ContainsValue("B.Battle"));

    // A declined battle moves the hero back and stays.
    Tap(map.FindNode("C"));
    Line();
    Line();
    // Declining the bandit battle on C sends the hero back to B, and the event stays enabled.
    Tap<PromptPopup>("No");
    Until(() => map.mapControlsEnabled);
    Assert.Equal("B", map.heroNode.name);
    Assert.True(map.FindEvent("C", "Battle").isEnabled);
  }
}
