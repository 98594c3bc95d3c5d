using System;
using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using Book3Player = Braveland.Book3.GameData.Player;
using Book3Progress = Braveland.Book3.GameData.Progress;

// W10, second half: the Norfolk, Efa, Tanos and Global story methods run by the events and
// triggers of their map scenes.
public class IslandStoryLateTests {
  public IslandStoryLateTests() {
    EngineLoop.Reset();
  }

  // Registers map id with story script T: node B after A, where a battle event (scene
  // "b3_battle", won) runs onEvent before it and onOutro after it.
  static void BattleMap<T>(string id, string onEvent, string onOutro) where T : WorldMapScript {
    Battle("b3_battle", () => true);
    Register<T>(id, map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      var battle = Event<BattleEvent>(b, "Battle");
      battle.battle = "b3_battle";
      battle.onEvent = onEvent;
      battle.onOutro = onOutro;
      Child<VisualScript>(b, "Visual").visual = Child<PPOpacityController>(b, "Avalanche");
    });
  }

  static void Lines(int count) {
    for (var i = 0; i < count; i++) Line();
  }

  [Fact]
  public void W10_NorfolkBossOutroTeachesInspirationAndOpensTheWayToTanos() {
    NewGame();
    BattleMap<WorldMapScript_Norfolk>("norfolk", "ChatH5NorthBoss", "ChatH5NorthBossOutro");
    var map = Enter("norfolk", "A");
    Tap(map.FindNode("B"));
    Lines(3);
    map = Arrive(map);
    Assert.Equal("Pirate.Inspiration", Tap<RewardPopup>().sprite);
    Lines(4);
    Assert.Equal("items_map_piece", Tap<RewardPopup>().sprite);
    Assert.Equal("face_jarl: B3ChatNorfolk.NorthBossOutro.7", Line());
    Until(() => map.mapControlsEnabled);

    Assert.Contains(Save.Current.Player.Spells, spell => spell.Spell.className == "Pirate.Inspiration");
    var stored = Save.PeekSaveAtSlot(0).Variables.Data;
    Assert.True(stored.Bool("sea_tanos") && stored.Bool("map_piece_3"));
    Assert.Contains(AchievementManager.reports, report => report.id == "jarl_dead");
    Assert.False(map.FindEvent("B", "Battle").isEnabled);
  }

  // The librarian's answers are shown shuffled and counted by their place in the question's own
  // list: two right gives the count with its word form, three right the chronicler and the item.
  [Fact]
  public void W10_EfaLibrarianCountsRightAnswersWhereverTheyAreShown() {
    NewGame();
    Localization.Load();
    Localization.currentLocale = SystemLanguage.English;
    var item = Book3Progress.Current.GetGeneratedItem("event_efa");
    Register<WorldMapScript_Efa>("efa", map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      Event<CustomEvent>(b, "Cave").onEvent = "ChatH6WestCave";
      Event<CustomEvent>(Node(map, "C", 200f, b), "Cave").onEvent = "ChatH6WestCave";
    });
    Action<string[]> answer = keys => {
      Lines(3);
      foreach (var key in keys) {
        Until(() => Chat.current && Chat.current.answers != null);
        Chat.current.Answer(Array.IndexOf(Chat.current.answers, "B3ChatEfa.WestCave." + key));
        EngineLoop.Frame();
      }
    };
    var map = Enter("efa", "A");
    Tap(map.FindNode("B"));
    answer(new[] { "5", "9", "14" });
    Assert.Equal("face_librarian: You answered 2 B3ChatEfa.WestCave.20 right.", Line());
    Line();
    Until(() => map.mapControlsEnabled);
    Assert.Empty(Save.Current.Player.Items);

    Tap(map.FindNode("C"));
    answer(new[] { "5", "11", "14" });
    Assert.Equal("face_librarian: B3ChatEfa.WestCave.16", Line());
    Tap<RewardPopup>();
    Until(() => map.mapControlsEnabled);
    Assert.Same(item, Save.Current.Player.Items.Single().Item);
    Assert.Contains(AchievementManager.reports, report => report.id == "chronicler");
  }

  [Fact]
  public void W10_TanosBossOutroReportsTheDifficultyStoresAndEndsTheGame() {
    NewGame().Progress.minDifficulty = 2;
    GlobalSingletonBehaviour<SaveManager>.current.storeEnabled = false;
    BattleMap<WorldMapScript_Tanos>("tanos", "ChatH7NorthBoss", "ChatH7NorthBossOutro");
    var map = Enter("tanos", "A");
    Tap(map.FindNode("B"));
    Lines(5);
    map = Arrive(map);
    Lines(4);
    Until(() => Application.loadedLevelName == "comics_end");

    Assert.Equal(new[] { "bosses_dead", "reaper_dead", "champion", "legend" }, AchievementManager.reports.Skip(1).Select(r => r.id));
    Assert.Equal(1, PlayerPrefs.GetInt("Book3Completed"));
    Assert.True(GlobalSingletonBehaviour<SaveManager>.current.storeEnabled);
    Assert.False(Save.PeekSaveAtSlot(0).WorldMap.data.Object("worldmap_tanos").Object("B.Battle").Bool("isEnabled"));
  }

  // The avalanche: its sound plays and the view shakes while the visual appears, then settles
  // back where it was.
  [Fact]
  public void TanosGhostOutroShakesTheViewAroundTheAvalancheAndStops() {
    NewGame();
    BattleMap<WorldMapScript_Tanos>("tanos", "ChatH7EastGhostDreadful", "ChatH7EastGhostDreadfulOutro");
    var map = Enter("tanos", "A");
    Tap(map.FindNode("B"));
    Lines(2);
    map = Arrive(map);
    var centre = map.view.transform.position;
    Line();
    var visual = map.FindScript("B", "Visual");
    Until(() => visual.isEnabled);
    EngineLoop.Frame();
    Assert.True(map.view.transform.position != centre);
    Assert.Equal("face_hero_captain: B3ChatTanos.EastGhostDreadfulOutro.2", Line());
    Until(() => map.mapControlsEnabled);
    Assert.True(map.view.transform.position == centre);
    Assert.Equal(1f, ((VisualScript)visual).visual.opacity);
    Assert.Equal("map2_avalanche", GlobalSingletonBehaviour<PPSoundManager>.current.sounds.Single());
  }

  // The Norfolk boss's sea_tanos opens Tanos on the sea map: the view goes to the island, its
  // port and visual appear and are stored with the trigger cleared.
  [Fact]
  public void W10_GlobalOpensTanosFromItsTrigger() {
    NewGame().Variables.Data["sea_tanos"] = true;
    SeaScene.Register((map, builder) => {
      var tanos = SeaScene.Spot<SeaNodeTanos>(map, "g_tanos", 400f, SeaScene.Spot<SeaNode>(map, "g_pogo", 0f), false);
      SeaScene.Island(builder, "tanos", tanos).transform.position = tanos.transform.position;
      Child<VisualScript>(tanos, "Visual").visual = Child<PPOpacityController>(tanos, "Island");
      map.triggers = new[] { new WorldMapTrigger { variable = "sea_tanos", methods = new[] { "OpenTanos" } } };
    });
    var map = (SeaWorldMap)Enter("global", "g_pogo");
    Assert.Equal("face_hero_captain: B3Chat.Global.OpenTanos.1", Line());
    Assert.True((Vector2)map.view.transform.position == new Vector2(400f, 0f));
    var stored = Save.PeekSaveAtSlot(0);
    Assert.False(stored.Variables.Data.Bool("sea_tanos"));
    Assert.True(stored.WorldMap.data.Object("worldmap_global").Object("g_tanos#Visual").Bool("isEnabled"));
    Lines(5);
    Until(() => map.mapControlsEnabled);
    Assert.True(map.FindNode("g_tanos").isEnabled);
  }
}
