/*
 * Runs the chapter's game data on a new story game in slot 0: achievement counting through
 * AchievementHelper, item placement, hero levels and attributes, chapter progress and item
 * bonuses. NewGame picks this chapter's product, loads achievements, starts the save and clears
 * earlier reports. Reports then drains the report list, so each check sees only what happened
 * since the previous call. Where stored data must outlive a restart, the tests call
 * EngineLoop.Reset(true) and then load the data again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Braveland;
using Braveland.Book3;
using Braveland.Book3.GameData;
using Braveland.GameData;
using LitJson;
using UnityEngine;
using Xunit;
using Book3Player = Braveland.Book3.GameData.Player;
using Book3Progress = Braveland.Book3.GameData.Progress;
using Random = UnityEngine.Random;

// G1-G5: achievements, item placement, hero progression, chapter progress and item bonuses,
// through the chapter's own game data on a new game in slot 0.
public class GameDataTests {
  // A new story game of this chapter in slot 0, with empty achievements and no reports.
  private static Save NewGame() {
    // Product 2 is the one the helpers report for; the gate test switches to 1 to block them.
    ProductsManager.CurrentProductId = 2;
    Achievements.Load();
    var save = Save.NewGame(0);
    AchievementManager.reports.Clear();
    return save;
  }

  // The reports since the last call, as "id=fraction" with three decimals.
  private static string Reports() {
    // Three decimals in the invariant culture, so one third prints as 0.333.
    var text = string.Join(" ", AchievementManager.reports.Select(
        r => r.id + "=" + r.progress.ToString("0.###", CultureInfo.InvariantCulture)));
    AchievementManager.reports.Clear();
    return text;
  }

  private static Spell MakeSpell(string className) {
    // Only the class name is set, which is what the achievement helpers compare.
    var spell = new GameObject(className).AddComponent<Spell>();
    spell.className = className;
    return spell;
  }

  [Fact]
  public void G1_AchievementHelperReportsCountedFractions() {
    EngineLoop.Reset();
    var save = NewGame();

    // Each chest reports chest at 1 while chest_3 climbs by thirds and stays at 1; the stored
    // count stops at 3.
    for (var i = 0; i < 4; i++) AchievementHelper.PickChest();
    Assert.Equal("chest=1 chest_3=0.333 chest=1 chest_3=0.667 chest=1 chest_3=1 chest=1 chest_3=1", Reports());
    Assert.Equal(3, Save.PeekSaveAtSlot(0).Progress.chestsPicked);

    // Each enabled skill variable adds half of skill_2 and skill_3, and skill_1 is full from the
    // first one.
    save.Variables.Data["ShipboySpecialEnabled"] = true;
    AchievementHelper.CheckVariables();
    save.Variables.Data["enableCourageBranch"] = true;
    AchievementHelper.CheckVariables();
    Assert.Equal("skill_1=1 skill_2=0.5 skill_3=0.5 skill_1=1 skill_2=1 skill_3=1", Reports());

    // 40 gives 0.4, 0 reports nothing, and a total of 110 is capped at 1; 250 fire arrow damage
    // gives 0.25.
    AchievementHelper.UnitsInspired(40);
    AchievementHelper.UnitsInspired(0);
    AchievementHelper.UnitsInspired(70);
    AchievementHelper.FireArrowDamage(250);
    Assert.Equal("inspiration=0.4 inspiration=1 fire_arrow=0.25", Reports());
    Assert.Equal(110, Save.PeekSaveAtSlot(0).Progress.unitsInspired);

    // Two wins give 1/150 and 2/150. The same trick learned twice is reported once, and a spell
    // without the pirate prefix is ignored.
    AchievementHelper.WinBattle();
    AchievementHelper.WinBattle();
    var shot = MakeSpell("Pirate.Shot");
    AchievementHelper.LearnSpell(shot);
    AchievementHelper.LearnSpell(shot);
    AchievementHelper.LearnSpell(MakeSpell("Fireball"));
    Assert.Equal("to_arms=0.007 to_arms=0.013 trick_1=1 trick_2=0.167 trick_3=0.1", Reports());

    // Repeated islands, dungeons and random events report only once, as does bosses_dead;
    // kraken_dead reports on each call, and the ending is stored in the extra data.
    AchievementHelper.VisitIsland("pogo");
    AchievementHelper.VisitIsland("global");
    AchievementHelper.EnterDungeon(1);
    AchievementHelper.EnterDungeon(1);
    AchievementHelper.EnterDungeon(3);
    AchievementHelper.BossDefeated("kraken_dead");
    AchievementHelper.BossDefeated("kraken_dead");
    AchievementHelper.ReportSeaEvent();
    AchievementHelper.ReportRandomEvent("Chest", "10_1");
    AchievementHelper.ReportRandomEvent("Chest", "10_1");
    AchievementHelper.ShowEnding("good");
    Assert.Equal("traveler=0.143 dungeon_crawler=0.333 bosses_dead=0.143 kraken_dead=1 kraken_dead=1 " +
        "sea_wolf=0.04 treasure_1=0.143 treasure_2=0.048", Reports());
    Assert.True(Achievements.Current.extra.Array("endings").ContainsValue("good"));

    var fulfilled = new List<bool>();
    // The repeated node "c" is not counted, so the fourth distinct contract, "d", completes
    // mercenary and returns true.
    foreach (var node in new[] { "a", "b", "c", "c", "d" }) {
      fulfilled.Add(AchievementHelper.ReportContractFulfilled("Battle", node));
    }
    Assert.Equal(new[] { false, false, false, false, true }, fulfilled);
    Assert.False(AchievementHelper.ReportContractRejected("Battle", "a"));
    Assert.Equal("mercenary=1", Reports());
    Assert.Equal(4, Save.PeekSaveAtSlot(0).Variables.Data.Array("contractsFulfilled").Count);

    // Saved achievement data survives a restart; the victory count is saved with the later calls.
    EngineLoop.Reset(true);
    Achievements.Load();
    Assert.Equal(2, Achievements.Current.extra.Int("pirateVictories"));
    Assert.True(Achievements.Current.extra.Array("pirateTricks").ContainsValue("Pirate.Shot"));
  }

  [Fact]
  public void G1_GatesAndOneTimeRepair() {
    EngineLoop.Reset();
    var save = NewGame();

    // Outside story mode the first four calls report nothing, and with product 1 the rest are
    // blocked too.
    Game.IsStoryMode = false;
    AchievementHelper.PickChest();
    AchievementHelper.UnitsInspired(10);
    AchievementHelper.FireArrowDamage(10);
    AchievementHelper.CheckVariables();
    Game.IsStoryMode = true;
    ProductsManager.CurrentProductId = 1;
    AchievementHelper.WinBattle();
    AchievementHelper.LearnSpell(MakeSpell("Pirate.Shot"));
    AchievementHelper.VisitIsland("pogo");
    AchievementHelper.EnterDungeon(0);
    AchievementHelper.BossDefeated("kraken_dead");
    AchievementHelper.ReportSeaEvent();
    AchievementHelper.ReportRandomEvent("Chest", "10_1");
    Assert.False(AchievementHelper.ReportContractFulfilled("Battle", "a"));
    Assert.False(AchievementHelper.ReportContractRejected("Battle", "a"));
    Assert.Equal("", Reports());
    Assert.Equal(0, save.Progress.chestsPicked + save.Progress.unitsInspired + save.Progress.fireArrowDamageDealt);
    Assert.Equal(0, Achievements.Current.extra.Count);

    // The repair replays the tricks of every saved slot once per install.
    ProductsManager.CurrentProductId = 2;
    Assert.True(save.Player.AddSpell("Pirate.Shot"));
    save.Store();
    Save.NewGame(2).Player.AddSpell("Pirate.Buff");
    Save.Current.Store();
    // The first repair replays both slots' tricks, and the second finds nothing to do.
    AchievementHelper.RepairAchievements();
    Assert.Equal("trick_1=1 trick_2=0.167 trick_3=0.1 trick_1=1 trick_2=0.333 trick_3=0.2", Reports());
    AchievementHelper.RepairAchievements();
    Assert.Equal("", Reports());
  }

  [Fact]
  public void G2_NewGamePlacesEachItemOnceWithinItsSlotTiers() {
    EngineLoop.Reset();
    // Only items of tier 1 and above are placed by generation.
    var items = Resources.LoadAll<HeroPirateItem>("Book 3/Items").Where(i => i.tier >= 1).ToList();
    for (var seed = 1; seed <= 20; seed++) {
      Random.seed = seed;
      var progress = (Book3Progress)NewGame().Progress;
      var slots = ((JObject)progress.ToElementary()).Object("itemSlots");
      var used = new List<string>();
      foreach (var group in ItemGeneration.Groups) {
        var filled = group.Slots.Where(s => slots.String(s.Name) != null).ToList();
        // A group with Required above 0 fills exactly that many slots; otherwise it fills all of
        // its slots.
        Assert.Equal(group.Required > 0 ? group.Required : group.Slots.Length, filled.Count);
        foreach (var slot in filled) {
          var item = (HeroPirateItem)progress.GetGeneratedItem(slot.Name);
          Assert.Equal(slots.String(slot.Name), item.name);
          Assert.InRange(item.tier, slot.MinTier, slot.MaxTier);
          used.Add(item.name);
        }
      }
      // Across all groups, every placeable item is used exactly once for each seed.
      Assert.Equal(items.Select(i => i.name).OrderBy(n => n), used.OrderBy(n => n));
      // An unknown slot name yields no item.
      Assert.Null(progress.GetGeneratedItem("chest_none"));
    }
  }

  [Fact]
  public void G3_HeroLevelsAttributesAndSave() {
    EngineLoop.Reset();
    var save = NewGame();
    var player = Book3Player.Current;
    Assert.Equal(Tables.InitialGold, player.Gold);

    // 2500 XP is enough for two levels.
    player.AddXP(2500);
    Assert.Equal(2, player.ShouldLevelUp());
    // Both level-ups succeed, and a third call fails with none pending, leaving level 3 and 2
    // unspent skill points.
    Assert.True(player.LevelUp(player.GetSkillPointsToLevelUp(player.Level)));
    Assert.True(player.LevelUp(-5));
    Assert.False(player.LevelUp(2));
    Assert.Equal(3, player.Level);
    Assert.Equal(2, player.AvailableSkillPoints);
    Assert.Equal(1.12f, player.Coolness, 3);

    // The coat and the crown add 90 to the bonus of 70; the compass in the accessory slot replaces
    // the crown, bringing the total to 120.
    player.AttributeBonuses[PlayerAttribute.Leadership] += 70;
    Assert.Equal(70, player.GetAttributeValue(PlayerAttribute.Leadership));
    player.EquipItem(Item.Find("ArmorPCaptainCoat"));
    player.EquipItem(Item.Find("AccessoryPCrown"));
    Assert.Equal(160, player.GetAttributeValue(PlayerAttribute.Leadership));
    Assert.Equal(2, player.GetAttributeValue(PlayerAttribute.SpellPower));
    player.EquipItem(Item.Find("AccessoryPCompass"));
    Assert.Equal(120, player.GetAttributeValue(PlayerAttribute.Leadership));
    Assert.True(player.State.ContainsKey("Compass"));

    var pirate = new GameObject("Pirate").AddComponent<CreatureMetadata>();
    pirate.className = "Pirate";
    pirate.leadership = 15;
    pirate.maxCreatures = 10;
    // The army holds 4 + 3 = 7 pirates at 15 leadership each.
    player.AddCreatures(pirate, 4);
    player.AddCreatures(pirate, 3);
    Assert.Equal(7 * 15f, player.ArmyPower);

    var changes = 0;
    // The event fires only on a real change, so setting the blessing twice and then the curse
    // counts 2.
    player.GlobalEffectChanged += (s, e) => changes++;
    player.HasBlessing = true;
    player.HasBlessing = true;
    player.HasCurse = true;
    Assert.Equal(2, changes);

    // The blank skill is dropped when saved and loaded, as the loaded skills show.
    player.Skills.Add("EnduranceGeneral");
    player.Skills.Add(" ");
    Assert.Equal(Tables.MaxStars + 2, player.MaxStars);
    save.Store();

    var loaded = (Book3Player)Save.PeekSaveAtSlot(0).Player;
    Assert.Equal(new[] { "EnduranceGeneral" }, loaded.Skills);
    Assert.Equal(2, loaded.AvailableSkillPoints);
    Assert.Equal(3, loaded.Level);
    Assert.Equal(2500, loaded.XP);
    Assert.Equal(120, loaded.GetAttributeValue(PlayerAttribute.Leadership));
    Assert.Same(Item.Find("AccessoryPCompass"), loaded.GetEquippedItem(PlayerItemSlot.Accessory));

    // Starting a new game clears skills and points and restores the initial gold.
    loaded.NewGame();
    Assert.Empty(loaded.Skills);
    Assert.Equal(0, loaded.AvailableSkillPoints);
    Assert.Equal(Tables.InitialGold, loaded.Gold);
  }

  [Fact]
  public void G3_HeroInBattle() {
    EngineLoop.Reset();
    var save = NewGame();
    var player = Book3Player.Current;
    player.AddXP(1000);
    player.LevelUp(2);
    // The story variable adds 50 to the base of 10 hit points.
    save.Variables.Data["HeroHealthBonus"] = 50;
    player.Skills.Add("PowerCritical");
    player.EquipItem(Item.Find("WeaponPMagicSaber"));
    player.EquipItem(Item.Find("ArmorPBoardingBoots"));

    var attributes = new CreatureAttributes();
    var damage = new ActionDamage { criticalPercent = 10 };
    player.BuildHeroBaseAttributes(attributes, ref damage);
    player.ApplyHeroAttributeBonuses(attributes, ref damage);
    Assert.Equal(10 + 50, attributes.maxHitPoints);
    Assert.Equal(1, attributes.speed);
    Assert.Equal(ActionDamageType.Magical, damage.type);
    // The saber makes the damage magical at 2 + 3, and the critical skill doubles the chance from
    // 10 to 20.
    Assert.Equal(2 + 3, damage.minValue);
    Assert.Equal(2 + 3, damage.maxValue);
    Assert.Equal(20, damage.criticalPercent);

    var spell = MakeSpell("Pirate.Shot");
    player.Spells[1] = new PlayerSpell { Spell = spell };
    // The battle player copies each learned spell under its own transform, and an empty slot stays
    // null.
    var battle = (Braveland.Book3.BattlePlayer)player.CreateBattlePlayer(new GameObject("player"));
    Assert.Equal(20, battle.maxCourage);
    Assert.Equal(3 + 2, battle.courage);
    Assert.Null(battle.availableSpells[0]);
    Assert.NotSame(spell, battle.availableSpells[1]);
    Assert.Equal("Pirate.Shot", battle.availableSpells[1].className);
    Assert.Same(battle.transform, battle.availableSpells[1].transform.parent);

    // The extra skill and item raise the maximum courage to 25 and the starting courage to 8.
    player.Skills.Add("CourageCourage");
    player.EquipItem(Item.Find("AccessoryPSeaStorm"));
    battle = (Braveland.Book3.BattlePlayer)player.CreateBattlePlayer(new GameObject("player2"));
    Assert.Equal(25, battle.maxCourage);
    Assert.Equal(3 + 3 + 2, battle.courage);
  }

  [Fact]
  public void G4_ChapterProgressSavedAndLoaded() {
    EngineLoop.Reset();
    var save = NewGame();
    var progress = Book3Progress.Current;
    // Reading an empty pool does not add it to the saved data.
    progress.GetCreaturePool("Pirate");
    Assert.Null(((JObject)progress.ToElementary()).Object("creaturePools"));

    progress.GetCreaturePool("Cook")["amount"] = 3;
    progress.completedTutorials.Add("skills");
    var slots = ((JObject)progress.ToElementary()).Object("itemSlots").ToJson();
    save.Store();

    // Reset(true) keeps stored data; selecting the product again before loading is needed to read
    // the chapter's progress.
    EngineLoop.Reset(true);
    ProductsManager.CurrentProductId = 2;
    var loaded = (Book3Progress)Save.Load(0).Progress;
    Assert.Same(loaded, Book3Progress.Current);
    var data = (JObject)loaded.ToElementary();
    Assert.Equal(slots, data.Object("itemSlots").ToJson());
    Assert.Equal(3, loaded.GetCreaturePool("Cook").Int("amount"));
    // A pool that was never filled comes back empty.
    Assert.Equal(0, loaded.GetCreaturePool("Pirate").Count);
    Assert.Contains("skills", loaded.completedTutorials);
    Assert.Equal(data.Object("itemSlots").String("shop_belberen1"), loaded.GetGeneratedItem("shop_belberen1").name);
  }

  [Fact]
  public void G5_ItemIconsAndHeroBonuses() {
    EngineLoop.Reset();
    var icons = new List<ItemAttributeIcon>();
    ((HeroPirateItem)Item.Find("AccessoryPKingMedal")).FillAttributeIcons(icons);
    ((HeroPirateItem)Item.Find("ArmorPCuirass")).FillAttributeIcons(icons);
    // Each icon reads name, value and offset: the medal gives leadership +30; the cuirass gives
    // hit points +10, physical defense +15 and speed -1.
    Assert.Equal(new[] { "attr_leadership +30 0", "attr_hitpoints +10 40", "attr_physicaldefense +15 25", "attr_speed -1 0" },
        icons.Select(i => i.icon + " " + i.value + " " + i.extraOffset.ToString(CultureInfo.InvariantCulture)));

    // Combined, the items leave 10 hit points, lower speed from 3 to 2, add defenses and
    // initiative, and raise the damage from 3 to 4 and from 4 to 5.
    var attributes = new CreatureAttributes { maxHitPoints = 10, speed = 3 };
    var damage = new ActionDamage { minValue = 3, maxValue = 4 };
    ((HeroPirateItem)Item.Find("ArmorPCuirass")).ModifyHero(attributes, ref damage);
    ((HeroPirateItem)Item.Find("WeaponPCutlass")).ModifyHero(attributes, ref damage);
    ((HeroPirateItem)Item.Find("AccessoryPAmulet")).ModifyHero(attributes, ref damage);
    Assert.Equal(new[] { 10, 2, 15, 10, 1 }, new[] { attributes.maxHitPoints, attributes.speed,
        attributes.physicalDefense, attributes.magicalDefense, attributes.initiative });
    Assert.Equal(4, damage.minValue);
    Assert.Equal(5, damage.maxValue);
  }

  [Fact]
  public void LevelsStopAtTheLastRowOfTheLevelTable() {
    EngineLoop.Reset();
    var player = (Book3Player)NewGame().Player;
    // From level 1, a huge amount of XP allows Length - 2 level-ups, ending on the last row at
    // Length - 1 with 2 skill points for each level.
    player.AddXP(1000000);
    Assert.Equal(Tables.Levels.Length - 2, player.ShouldLevelUp());
    while (player.ShouldLevelUp() > 0) player.LevelUp(player.GetSkillPointsToLevelUp(player.Level));
    Assert.Equal(Tables.Levels.Length - 1, player.Level);
    Assert.Equal(2 * (Tables.Levels.Length - 2), player.AvailableSkillPoints);
    var attributes = new CreatureAttributes();
    var damage = new ActionDamage();
    player.BuildHeroBaseAttributes(attributes, ref damage);
    // At the top level the hero has 90 hit points and no leadership.
    Assert.Equal(90, attributes.maxHitPoints);
    Assert.Equal(0, player.GetAttributeValue(PlayerAttribute.Leadership));
  }

  [Fact]
  public void GoldAndArmyKeepTheirLimits() {
    EngineLoop.Reset();
    var player = NewGame().Player;
    // Spending more gold than held fails and leaves the gold unchanged.
    Assert.False(player.SpendGold(Tables.InitialGold + 1));
    Assert.True(player.SpendGold(Tables.InitialGold));
    Assert.Equal(0, player.Gold);
    player.AddGold(30);
    player.SetGold(player.Gold - 10);
    Assert.Equal(20, player.Gold);

    // One more creature type than there are army slots, each added 9 times over a maximum of 5,
    // leaves full slots with 5 creatures each.
    for (var i = 0; i < Tables.PlayerSlotCount + 1; i++) {
      var creature = new GameObject("c" + i).AddComponent<CreatureMetadata>();
      creature.className = "c" + i;
      creature.maxCreatures = 5;
      player.AddCreatures(creature, 9);
    }
    Assert.Equal(Tables.PlayerSlotCount, player.AvailableArmy.Count);
    Assert.All(player.AvailableArmy, a => Assert.Equal(5, a.Count));
  }

  [Fact]
  public void SaveSlotsAreSeparateAndStoreCanBeSwitchedOff() {
    EngineLoop.Reset();
    ProductsManager.CurrentProductId = 2;
    Assert.Null(Save.PeekSaveAtSlot(1));
    var first = NewGame();
    first.Player.AddGold(5);
    first.WorldMap.data["heroMap"] = "breton";
    first.Store();
    var second = Save.NewGame(1);
    // Loading an empty slot returns null and leaves the current save unchanged.
    Assert.Null(Save.Load(2));
    Assert.Same(second, Save.Current);
    second.Store();

    Assert.Equal(Tables.InitialGold + 5, Save.PeekSaveAtSlot(0).Player.Gold);
    Assert.Equal("breton", Save.PeekSaveAtSlot(0).WorldMap.data.String("heroMap"));
    Assert.Equal(Tables.InitialGold, Save.PeekSaveAtSlot(1).Player.Gold);
    Assert.Same(second, Save.Current);

    // While storing is off, Store writes nothing; once it is back on, the extra gold is saved.
    GlobalSingletonBehaviour<SaveManager>.current.storeEnabled = false;
    second.Player.AddGold(1);
    second.Store();
    Assert.Equal(Tables.InitialGold, Save.PeekSaveAtSlot(1).Player.Gold);
    GlobalSingletonBehaviour<SaveManager>.current.storeEnabled = true;
    second.Store();
    Assert.Equal(Tables.InitialGold + 1, Save.Load(1).Player.Gold);
  }
}
