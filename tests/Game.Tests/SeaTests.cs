using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using static SeaScene;
using Progress = Braveland.Book3.GameData.Progress;
using Random = UnityEngine.Random;

// W5, W6: the sea map run from its scene (map pieces, island taps, port steps, the random sea
// event on the way) and the sea's random events with the battles they start coming back.
public class SeaTests {
  public SeaTests() {
    EngineLoop.Reset();
  }

  [Fact]
  public void W5_SeaMapUnlocksAPieceAndSailsToATappedIslandThroughARandomEvent() {
    NewGame().Variables.Data["map_piece_2"] = true;
    Register<WorldMapScript>("breton", map => Node(map, "30_1", 0f));
    SeaScene.Register((map, builder) => {
      var pogo = Spot<SeaNode>(map, "g_pogo", 0f);
      var breton = Spot<SeaNode>(map, "g_breton", 200f, Spot<SeaMidNode>(map, "sea", 100f, pogo));
      Island(builder, "pogo", pogo);
      Island(builder, "breton", breton, "30_1");
      var piece = Child<SeaMapPiece>(map, "Piece2");
      piece.sprite = Child<PPSprite>(piece, "Sprite");
      piece.variable = "map_piece_2";
      piece.animatedVariable = "map_piece_2_animated";
      piece.unlockedSprite = "piece_open";
      map.mapPieces = new[] { piece };
    });
    var map = (SeaWorldMap)Enter("global", "g_pogo");
    var sprite = map.mapPieces[0].sprite;
    Until(() => sprite.opacity > 0f && sprite.opacity < 1f);
    Assert.True(Save.PeekSaveAtSlot(0).Variables.Data.Bool("map_piece_2_animated"));
    Until(() => map.mapControlsEnabled);
    Assert.Equal(("piece_open", 1f), (sprite.currentSprite, sprite.opacity));

    // The step onto the open sea rolls under 33 %: the indicator, then the bottle (core event 2);
    // the hero sails on to the port, which loads the island at its start node.
    Seed(() => Random.value < 0.33f && Random.Range(0, 120) / 30 == 2);
    Assert.True(map.islands[1].button.SimulateTap());
    Assert.Equal("B3Chat.Bottle.1", Line());
    Assert.StartsWith("PirateRandom.Bottle.", Tap<AlertPopup>().text);
    var breton = Arrive(map);
    Assert.Equal(("worldmap_breton", "30_1"), (Application.loadedLevelName, breton.heroNode.name));
    Assert.Equal(2, Save.Current.Variables.Data.Int("sea_random_previous_event"));
  }

  [Fact]
  public void W6_ShipTradersBattleIsWonAndComesBackToTheSea() {
    NewGame();
    Battle("b3_sea_random", () => true);
    SeaScene.Register((map, builder) => Spot<SeaMidNode>(map, "sea2", 100f, Spot<SeaMidNode>(map, "sea1", 0f)));
    var map = Enter("global", "sea1");
    // The ship (core 3); of traders 60, bandits 30, ghosts 40 the traders; of gift 60, battle 30
    // the battle.
    Seed(() => Random.value < 0.33f && Random.Range(0, 120) >= 90 && Random.Range(0, 130) < 60 && Random.Range(0, 90) >= 60);
    Tap(map.FindNode("sea2"));
    Assert.Equal("face_shipboy: B3Chat.Ship.1", Line());
    Until(() => Chat.current.answers != null);
    Chat.current.Answer(0);
    EngineLoop.Frame();
    Assert.Equal(new[] { "face_pirate: B3Chat.Ship.6", "face_hero_captain: B3Chat.Ship.7", "face_assasin: B3Chat.Ship.10",
        "face_hero_captain: B3Chat.Ship.11" }, new[] { Line(), Line(), Line(), Line() });
    map = Arrive(map);
    Assert.Equal(("g_utility", "Traders"), (BattleScene.missionNode, BattleScene.missionEvent));
    var traders = map.FindEvent("g_utility", "Traders");
    Assert.Equal(5, traders.config.Int("dungeon"));
    Assert.Equal("face_pirate: B3Chat.CommonBattle.3", Line());
    Assert.Equal("face_hero_captain: B3Chat.CommonBattle.4", Line());
    Until(() => map.mapControlsEnabled);
    var variables = Save.Current.Variables.Data;
    Assert.Equal((1, 1), (variables.Int("sea_battle_count"), variables.Int("sea_traders_met")));
    Assert.Equal(traders.config.Int("setIndex"), traders.config.Int("lastSetIndex", -1));
  }

  [Fact]
  public void IslandTapsPortStepsTanosFirstVisitAndHelperNodes() {
    NewGame().Variables.Data["sea_efa"] = true;
    Register<WorldMapScript>("tanos", map => Node(map, "70_1", 0f));
    SeaScene.Register((map, builder) => {
      var pogo = Spot<SeaNode>(map, "g_pogo", 0f);
      Child<NodeScript>(pogo, "Whirpool").isEnabled = true;
      var tanos = Spot<SeaNodeTanos>(map, "g_tanos", 200f, Spot<SeaMidNode>(map, "sea", 100f, pogo));
      tanos.closedScript = "ShowTanos";
      Island(builder, "tanos", tanos, "70_1");
      Island(builder, "barbados", Spot<SeaNode>(map, "g_barbados", -100f, pogo, false));
      var efa = Spot<SeaNode>(map, "g_efa", 0f, null, false);
      efa.helperNodes = new[] { Spot<SeaMidNode>(map, "efa_sea", 50f, pogo, false) };
      Island(builder, "efa", efa);
      map.triggers = new[] { new WorldMapTrigger { variable = "sea_efa", methods = new[] { "OpenEfa" } } };
    });
    // The trigger opens Efa: its port, and on this first opening its helper node.
    var map = (SeaWorldMap)Enter("global", "g_pogo");
    Until(() => map.mapControlsEnabled);
    Assert.True(map.FindNode("g_efa").isEnabled && map.FindNode("efa_sea").isEnabled);

    // A closed port takes no tap.
    map.islands[1].button.SimulateTap();
    EngineLoop.Run(5);
    Assert.Equal(("g_pogo", true), (map.heroNode.name, map.mapControlsEnabled));

    // While random events wait the open sea rolls nothing; Tanos shows itself on the first visit,
    // then the hero sails there.
    Save.Current.Variables.Data[WorldMap.randomEventsWait] = true;
    Seed(() => Random.value < 0.33f);
    map.islands[0].button.SimulateTap();
    Assert.Equal("face_hero_captain: B3Chat.Global.ShowTanos.1", Line());
    Line();
    var tanos = Arrive(map);
    Assert.Equal(("worldmap_tanos", "70_1"), (Application.loadedLevelName, tanos.heroNode.name));

    // Back at Tanos, a tap on its island sails at once.
    map = (SeaWorldMap)Enter("global", "g_tanos");
    Until(() => map.mapControlsEnabled);
    Assert.False(map.FindScript("g_pogo", "Whirpool").isEnabled);
    map.islands[0].button.SimulateTap();
    Assert.Null(Chat.current);
    Arrive(map);
    Assert.Equal("worldmap_tanos", Application.loadedLevelName);
  }

  [Fact]
  public void CoreEventsNeverRepeatTheLastOne() {
    var data = NewGame().Variables.Data;
    var drawn = new System.Collections.Generic.HashSet<int>();
    for (var i = 0; i < 40; i++) {
      var previous = data.Int("previous", -1);
      SeaRandomEvents.FireEvent(null, "previous");
      Assert.NotEqual(previous, data.Int("previous"));
      drawn.Add(data.Int("previous"));
    }
    Assert.Equal(4, drawn.Count);
  }

  [Fact]
  public void ShipDrawsOfferBattlesUpToFiveWinsAndTheOldManOnceAfterTwoTraders() {
    NewGame();
    SeaScene.Register((map, builder) => Spot<SeaMidNode>(map, "sea", 0f));
    var map = (SeaWorldMap)Enter("global", "sea");
    var variables = Save.Current.Variables.Data;
    var player = Save.Current.Player;
    variables["sea_battle_count"] = 5;
    variables["sea_traders_met"] = 1;
    player.SetGold(1000);
    // Rolls that would land on a battle, the ship's and then the traders', if battles were offered;
    // with one meeting before, the old man is not offered either: the traders' gift.
    Seed(() => Random.Range(0, 120) >= 90 && Random.Range(0, 170) >= 60 && Random.Range(0, 90) >= 60);
    Assert.Contains("face_goblin_shop: B3Chat.Ship.8", Play(map, SeaRandomEvents.FireEvent(map, null)));
    Assert.Equal((1150, 2), (player.Gold, variables.Int("sea_traders_met")));

    // Two meetings before: a roll over the gift's 60 of 160 meets the old man, who sells his item.
    var oldman = Progress.Current.GetGeneratedItem("sea_oldman");
    System.Func<bool> oldmanRoll = () => Random.Range(0, 120) >= 90 && Random.Range(0, 60) >= 0 && Random.Range(0, 160) >= 60;
    Seed(oldmanRoll);
    var texts = Play(map, SeaRandomEvents.FireEvent(map, null));
    Assert.Equal(new[] { "face_librarian: B3Chat.Ship.20", oldman.iconSprite }, texts.Skip(texts.Count - 2));
    Assert.Equal(750, player.Gold);
    Assert.Same(oldman, player.Items.Single().Item);

    // Met once: the same roll brings the gift.
    Seed(oldmanRoll);
    Assert.Contains("face_goblin_shop: B3Chat.Ship.8", Play(map, SeaRandomEvents.FireEvent(map, null)));
  }

  [Fact]
  public void SeaBattleLossCountsNothingGhostWinsGiveThePossessedThenTheArtefactOnce() {
    NewGame();
    SeaScene.Register((map, builder) => Spot<SeaMidNode>(map, "sea", 0f));
    Enter("global", "sea");
    var variables = Save.Current.Variables.Data;
    var player = Save.Current.Player;
    player.AddCreatures(CreatureMetadata.Find("Possessed"), 3);
    BattleScene.missionNode = "g_utility";
    DungeonSession.setIndex = 2;
    WorldMap Return(string battle, bool win) {
      BattleScene.missionEvent = battle;
      BattleScene.missionResult = new LitJson.JObject { ["win"] = win };
      return Enter();
    }

    var map = Return("Bandits", false);
    Assert.Equal("face_hero_captain: B3Chat.CommonBattle.1", Line());
    Assert.Equal("face_pirate: B3Chat.CommonBattle.2", Line());
    Until(() => map.mapControlsEnabled);
    Assert.Equal(0, variables.Int("sea_battle_count"));
    Assert.False(map.FindEvent("g_utility", "Bandits").config.ContainsKey("lastSetIndex"));

    // The possessed in the army joins whatever the roll.
    map = Return("Ghosts", true);
    Assert.Equal(new[] { "face_hero_captain: B3Chat.GhostsBattle.3", "face_possessed: B3Chat.GhostsBattle.5",
        "face_hero_captain: B3Chat.GhostsBattle.6" }, new[] { Line(), Line(), Line() });
    Assert.Equal("+1", Tap<RewardPopup>().label);
    Until(() => map.mapControlsEnabled);
    Assert.Equal(4, player.AvailableArmy.Single().Count);
    Assert.Equal((1, 2), (variables.Int("sea_battle_count"), map.FindEvent("g_utility", "Ghosts").config.Int("lastSetIndex")));

    // Then a roll over alert 30 and curse 30 of 80 finds the artefact; once found, the curse.
    var artefact = Progress.Current.GetGeneratedItem("sea_ghosts");
    System.Func<bool> artefactRoll = () => Random.Range(0, 80) >= 60;
    Seed(artefactRoll);
    map = Return("Ghosts", true);
    Line();
    Assert.Equal("face_pirate: B3Chat.GhostsBattle.11", Line());
    Assert.Equal(artefact.iconSprite, Tap<RewardPopup>().sprite);
    Until(() => map.mapControlsEnabled);
    Seed(artefactRoll);
    map = Return("Ghosts", true);
    Line();
    Assert.Equal("face_pirate: B3Chat.GhostsBattle.8", Line());
    Assert.Same(artefact, player.Items.Single().Item);
  }
}
