/*
 * Runs the story scripts of four islands by building small map scenes in code, entering them,
 * tapping nodes and playing the chats through to the end. Each test starts with NewGame and then
 * registers its scenes. Answers are passed to Play in the order the chat asks for them. The tests
 * then check the army, spells, items, achievement reports, which events are still enabled, and the
 * variables stored in save slot 0.
 */
using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using static StoryScene;
using Book3Map = Braveland.Book3.WorldMap;
using Book3Player = Braveland.Book3.GameData.Player;

// W10, first half: the stories of Pogo, Belberen, Breton and Barbados and the rejected-contract
// medal, each run by the event that names it on a map scene, with battles that come back won.
public class IslandStoryTests {
  /// <summary>
  /// xUnit builds a new instance for every test, so the engine loop is reset before each one.
  /// </summary>
  public IslandStoryTests() {
    EngineLoop.Reset();
  }

  /// <summary>
  /// Adds up every available army stack of the creature, so split stacks count together; the result
  /// is 0 when there are none.
  /// </summary>
  private static int Army(string creature) {
    return Save.Current.Player.AvailableArmy.Where(a => a.Creature.className == creature).Sum(a => a.Count);
  }

  /// <summary>
  /// The event is named after the story method it runs, so a test can find it again with
  /// FindEvent(node, method) and check whether it was spent.
  /// </summary>
  private static CustomEvent Story(Node node, string method) {
    var e = Event<CustomEvent>(node, method);
    e.onEvent = method;
    return e;
  }

  [Fact]
  public void Pogo_ShipboyJoinsThenTheRaftIsBuiltAndSailsToTheGlobalMap() {
    NewGame();
    Register<WorldMapScript_Pogo>("pogo", map => {
      ((WorldMapScript_Pogo)map.script).raftSprite = Child<PPSprite>(map, "RaftSprite");
      var first = Node(map, "10_1", 100f, Node(map, "A", 0f));
      // Only the first arrow starts enabled; joining the shipboy should move it to the second
      // node.
      Child<NodeScript>(first, "TutorialArrow").isEnabled = true;
      Story(first, "ChatH1JoinShipboy");
      var second = Node(map, "10_2", 200f, first);
      Child<NodeScript>(second, "TutorialArrow");
      var camp = Node(map, "Camp", 300f, second);
      Child<NodeScript>(camp, "Logs").isEnabled = true;
      Child<NodeScript>(camp, "Raft");
      Story(camp, "ChatH1PlotCastaway");
      // The port event is created disabled; the castaway story has to enable it, and the hero then
      // arrives at g_pogo on the global map.
      Event<PortEvent>(camp, "Sail", false).globalNode = "g_pogo";
    });
    Register<WorldMapScript>("global", map => Node(map, "g_pogo", 0f));
    var map = Enter("pogo", "A");
    Tap(map.FindNode("10_1"));
    Assert.Equal("reward: icon_shipboy +4", Play().Last());
    Assert.Equal(4, Army("Shipboy"));
    Assert.True(Reported("first_follower"));
    Assert.False(map.FindScript("10_1", "TutorialArrow").isEnabled);
    Assert.True(map.FindScript("10_2", "TutorialArrow").isEnabled);

    // The logs become a raft, the hero boards it, and the map changes to the global one.
    Tap(map.FindNode("Camp"));
    // The castaway story plays four lines, and the construct sound plays twice while the raft is
    // built.
    Assert.Equal(4, Play().Count);
    Assert.Equal("worldmap_global", Application.loadedLevelName);
    Assert.Equal("g_pogo", WorldMap.current.heroNode.name);
    Assert.Equal(new[] { "map3_construct", "map3_construct" }, PPSoundManager.current.sounds);
    Assert.True(Save.Current.Variables.Data.Bool("sea_drift"));
    // Entering the island again reads its stored state: logs and raft hidden, sail open and the
    // castaway story spent.
    map = Enter("pogo", "A");
    Assert.False(map.FindScript("Camp", "Logs").isEnabled || map.FindScript("Camp", "Raft").isEnabled);
    Assert.True(map.FindEvent("Camp", "Sail").isEnabled);
    Assert.False(map.FindEvent("Camp", "ChatH1PlotCastaway").isEnabled);
  }

  [Fact]
  public void Belberen_CannoneerTeachesTheShotAndOpensTheCourageBranch() {
    NewGame();
    Register<WorldMapScript_Belberen>("belberen", map => Story(Node(map, "B", 100f, Node(map, "A", 0f)), "ChatH2FirstAbility"));
    var map = Enter("belberen", "A");
    Tap(map.FindNode("B"));
    Assert.Equal("reward: Pirate.Shot", Play().Last());
    Assert.True(Reported("trick_1"));
    var stored = Save.PeekSaveAtSlot(0);
    Assert.True(stored.Variables.Data.Bool(Braveland.Book3.GameData.Tables.EnableCourageBranch));
    // Empty spell places are skipped, and the shot must be the only spell that is set.
    Assert.Equal("Pirate.Shot", stored.Player.Spells.Single(s => s != null).Spell.className);
  }

  [Fact]
  public void Breton_KingsGuardBossInTwoWavesGivesHealMapPieceAndNorfolk() {
    NewGame();
    // Every battle in this scene returns a win.
    Battle("b3_battle", () => true);
    Register<WorldMapScript_Breton>("breton", map => {
      var castle = Node(map, "Castle", 100f, Node(map, "A", 0f));
      var first = Event<BattleEvent>(castle, "Battle01");
      // The second wave starts disabled; the first wave's outro has to switch it on.
      var second = Event<BattleEvent>(castle, "Battle02", false);
      first.battle = second.battle = "b3_battle";
      first.onEvent = "ChatH3EastBossFirstWave";
      first.onOutro = "ChatH3EastBossFirstWaveOutro";
      second.onEvent = "ChatH3EastBossSecondWave";
      second.onOutro = "ChatH3EastBossSecondWaveOutro";
    });
    var map = Enter("breton", "A");
    Tap(map.FindNode("Castle"));
    Assert.Equal(2, Play().Count);
    // After a battle the map is taken again from Book3Map.current, not from the earlier reference.
    map = Book3Map.current;
    // After the first wave the hero stays on the castle, with the first battle spent and the
    // second now enabled, and the boss is not reported yet.
    Assert.Equal(("Castle", false, true), (map.heroNode.name, map.FindEvent("Castle", "Battle01").isEnabled,
        map.FindEvent("Castle", "Battle02").isEnabled));
    Assert.False(Reported("kings_guard_dead"));

    // The second wave fires on the node the hero stands on.
    Tap(map.FindNode("Castle"));
    var seen = Play();
    // The rewards come in this order: the spell, then the map piece, then the map.
    Assert.Equal(new[] { "reward: Pirate.Heal", "reward: items_map_piece", "reward: items_map" }, seen.Where(s => s.StartsWith("reward")));
    Assert.True(Reported("kings_guard_dead"));
    var stored = Save.PeekSaveAtSlot(0);
    Assert.True(stored.Variables.Data.Bool("map_piece_2") && stored.Variables.Data.Bool("sea_norfolk"));
    Assert.Equal("Pirate.Heal", stored.Player.Spells.Single(s => s != null).Spell.className);
    Assert.False(Book3Map.current.FindEvent("Castle", "Battle02").isEnabled);
  }

  [Fact]
  public void Barbados_PossessedJoinsAndSpeaksUpAtTheSkeletonChestOnlyOnceInTheArmy() {
    NewGame();
    Register<WorldMapScript_Barbados>("barbados", map => {
      // The same chest story sits before and after the join node, so the second visit shows the
      // Possessed speaking up once it is in the army.
      var before = Node(map, "Chest1", 100f, Node(map, "A", 0f));
      var join = Node(map, "Join", 200f, before);
      var after = Node(map, "Chest2", 300f, join);
      foreach (var chest in new[] { before, after }) {
        Child<NodeScript>(chest, "Chest");
        Story(chest, "ChatH4EastSkeletonChest");
      }
      Story(join, "ChatH4WestJoinPossessed");
    });
    var map = Enter("barbados", "A");
    Tap(map.FindNode("Chest1"));
    var seen = Play();
    Assert.Equal("reward: item_accessoryPDeadHead", seen.Last());
    Assert.DoesNotContain(seen, s => s.StartsWith("face_possessed"));
    // The chest script is still enabled after its reward.
    Assert.True(map.FindScript("Chest1", "Chest").isEnabled);
    Tap(map.FindNode("Join"));
    Assert.Equal("reward: icon_possessed +6", Play().Last());
    Assert.Equal(6, Army("Possessed"));
    Tap(map.FindNode("Chest2"));
    Assert.Equal("face_possessed: B3ChatBarbados.EastSkeletonChest.4", Play().Last());
    Assert.Equal(new[] { "AccessoryPDeadHead", "AccessoryPDeadHead" }, Save.Current.Player.Items.Select(i => i.Item.name));
  }

  [Fact]
  public void RejectingTheLastAssassinContractGivesTheKingsMedalOnce() {
    NewGame();
    // Three contracts are already marked as rejected, so saying No to the one offered here
    // completes the set.
    var rejected = Save.Current.Variables.Data.EnsureArray("contractsRejected");
    foreach (var contract in new[] { "h4.Contract", "h5.Contract", "h6.Contract" })
      rejected.Add(contract);
    Register<WorldMapScript_Breton>("breton", map => {
      var west = Node(map, "West", 100f, Node(map, "A", 0f));
      Story(west, "ChatH3ContractGet");
      Story(Node(map, "East", 200f, west), "ChatH3ContractGet");
    });
    var map = Enter("breton", "A");
    Tap(map.FindNode("West"));
    var seen = Play("No");
    // Skipping the three opening lines leaves the medal reward, framed by the lines before and
    // after it.
    Assert.Equal(new[] { "face_shipboy: B3Chat.RewardRejectedAssassinContract.1", "reward: item_accessoryPKingMedal",
        "face_pirate: B3Chat.RewardRejectedAssassinContract.3" }, seen.Skip(3));
    Assert.True(Reported("peacemaker"));
    Assert.True(Save.PeekSaveAtSlot(0).Variables.Data.Bool("contract_reject_medal"));
    Assert.False(map.FindEvent("West", "ChatH3ContractGet").isEnabled);

    // A fifth offer, dismissed unanswered, is no acceptance: it still completes the set, but the
    // medal came already.
    Tap(map.FindNode("East"));
    // A null answer dismisses the offer: three lines play, no second medal is given and no bounty
    // is set.
    Assert.Equal(3, Play((string)null).Count);
    Assert.Equal("AccessoryPKingMedal", Save.Current.Player.Items.Single().Item.name);
    Assert.False(Save.Current.Variables.Data.Bool("BountyBreton"));
  }

  // The paid services on Barbados: No or too little gold cancels and keeps the offer on the node
  // the hero stands on; a purchase takes the gold, grants and stores, and steps the hero back; the
  // druid's offer stays for another visit.
  [Fact]
  public void BarbadosBlessingAndHealthAreSoldOnlyOnYesWithTheGold() {
    NewGame();
    Register<WorldMapScript_Barbados>("barbados", map => {
      var a = Node(map, "A", 0f);
      Story(Node(map, "Spirit", 100f, a), "ChatH4EastSpiritBless");
      Story(Node(map, "Druid", -100f, a), "ChatH4SouthDruid").stayEnabled = true;
    });
    var map = Enter("barbados", "A");
    var player = Book3Player.Current;
    // With 300 gold the blessing can be bought; its price shows in the drop to 50.
    player.SetGold(300);
    Tap(map.FindNode("Spirit"));
    Play("No");
    Assert.Equal(("Spirit", 300, false), (map.heroNode.name, player.Gold, player.HasBlessing));
    Tap(map.FindNode("Spirit"));
    Assert.Equal("reward: blessing", Play("Yes").Last());
    // 300 − 250 = 50 gold left; the hero steps back to A and the spirit's offer is spent.
    Assert.Equal(("A", 50, true), (map.heroNode.name, player.Gold, player.HasBlessing));
    Assert.False(map.FindEvent("Spirit", "ChatH4EastSpiritBless").isEnabled);

    Tap(map.FindNode("Druid"));
    // With 50 gold the druid only shows a message: the hero stays, no gold is taken and the bonus
    // stays at 0.
    Assert.Equal("message: B3ChatBarbados.SouthDruid.5", Play("Yes").Last());
    Assert.Equal(("Druid", 50, 0), (map.heroNode.name, player.Gold, Save.Current.Variables.Data.Int("HeroHealthBonus")));
    Assert.True(map.FindEvent("Druid", "ChatH4SouthDruid").isEnabled);
    // From 650 gold and a bonus of 50, buying ends at 50 gold and a bonus of 100, so the purchase
    // costs 600 and adds 50.
    player.SetGold(650);
    Save.Current.Variables.Data["HeroHealthBonus"] = 50;
    Tap(map.FindNode("Druid"));
    Play("Yes");
    Assert.Equal(("A", 50), (map.heroNode.name, player.Gold));
    Assert.Equal(100, Save.PeekSaveAtSlot(0).Variables.Data.Int("HeroHealthBonus"));
    // stayEnabled keeps the druid's offer open after a purchase.
    Assert.True(map.FindEvent("Druid", "ChatH4SouthDruid").isEnabled);
  }

  // After the bank battle the elementalist offers gold: Yes pays 1000; anything else reports
  // "greedy" and turns the node's first battle into its second.
  [Fact]
  public void BretonBankDefendersPayOnYesElseTheGreedyGetTheSecondBattle() {
    NewGame();
    Battle("b3_battle", () => true);
    Register<WorldMapScript_Breton>("breton", map => {
      var node = Node(map, "A", 0f);
      // Bank1 is placed at x = 100 and Bank2 at x = 200, each linked to the node before it.
      foreach (var bank in new[] { "Bank1", "Bank2" }) {
        node = Node(map, bank, node.transform.position.x + 100f, node);
        var first = Event<BattleEvent>(node, "Battle01");
        // Both battles get the same scene; the second battle is created disabled and has no chat
        // of its own.
        first.battle = Event<BattleEvent>(node, "Battle02", false).battle = "b3_battle";
        first.onEvent = "ChatH3SouthBankDefenders";
        first.onOutro = "ChatH3SouthBankDefendersOutro";
      }
    });
    var map = Enter("breton", "A");
    // The starting gold is the base for the 1000 paid out later.
    var gold = Save.Current.Player.Gold;
    Tap(map.FindNode("Bank1"));
    // The first Yes starts the battle; the second takes the elementalist's payment in the outro.
    Assert.Equal("reward: chest", Play("Yes", "Yes").Last());
    Assert.Equal(gold + 1000, Save.Current.Player.Gold);
    Assert.False(Reported("greedy"));

    map = Book3Map.current;
    Tap(map.FindNode("Bank2"));
    // Refusing the payment costs no gold, reports greedy and switches only this node's battles.
    Play("Yes", "No");
    map = Book3Map.current;
    Assert.True(Reported("greedy"));
    Assert.Equal(gold + 1000, Save.Current.Player.Gold);
    Assert.Equal((false, true), (map.FindEvent("Bank2", "Battle01").isEnabled, map.FindEvent("Bank2", "Battle02").isEnabled));
    // Bank1's second battle stays off, so only the bank that was refused changes.
    Assert.False(map.FindEvent("Bank1", "Battle02").isEnabled);
  }
}
