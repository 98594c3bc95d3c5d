using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using Book3Player = Braveland.Book3.GameData.Player;

// B1-B6: battles built in code the way the engine loads them, played through the scene's own
// turn loop with the user's choices, the courage button and the spells popup.
public class BattleTests {
  public BattleTests() {
    EngineLoop.Reset();
  }

  private static void Crit(CreatureStack stack, int percent, int damage = 0) {
    var attack = (TargetedCreatureAction)stack.creature.defaultAction;
    var melee = attack as ActionMelee;
    if (melee) {
      melee.damage.criticalPercent = percent;
      if (damage > 0) melee.damage.minValue = melee.damage.maxValue = damage;
    } else {
      var ranged = (ActionRanged)attack;
      ranged.damage.criticalPercent = percent;
      if (damage > 0) ranged.damage.minValue = ranged.damage.maxValue = damage;
    }
  }

  private static int Pool(CreatureStack s) {
    return (s.count - 1) * s.creature.attributes.maxHitPoints + s.hitPoints;
  }

  private static void Equip(Book3Player player, string item) {
    player.EquipItem(Resources.Load<Item>("Book 3/Items/" + item));
  }

  [Fact]
  public void B1_CourageFromHitsCriticalsKillsAndHeroHitsUpToTheCap() {
    BattleSceneBuilder.NewGame("CourageRage", "CourageInspiration", "CourageFurious");
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 5, 2, 1, PlayerSide.Left)
        .Add("Shipboy", 1, 1, 0).Add("Shipboy", 1, 3, 1).Start();
    var hero = b.Stack("HeroPirate");
    Crit(hero, 0);
    Crit(b.Stack("Pirate"), 100);
    Crit(b.Stack("Shipboy"), 0);
    Crit(b.Stack("Shipboy", 1), 0);
    Assert.Equal(3, b.scene.rageButton.value);

    // The hero's hit (+1) and the retaliation on the hero (+1); the first shipboy's hit on the hero
    // (+1, the hero's retaliation adds nothing); the second dies on the pirate's retaliation (+1).
    b.state.Act(b.Tile(1, 0));
    b.Input();
    Assert.Same(b.Stack("Pirate"), b.state.stack);
    Assert.True(b.Stack("Shipboy", 1).isDead);
    Assert.Equal(7, b.user.courage);
    Assert.Equal(7, b.scene.rageButton.value);

    // A critical kill after a move: hit, critical and kill are +3, capped at the maximum.
    b.user.courage = 18;
    b.state.Move(b.Tile(1, 1));
    b.Input();
    b.state.Act(b.Tile(1, 0));
    b.Input();
    Assert.Equal(20, b.user.courage);
    Assert.True(b.scene.isOver);
  }

  [Fact]
  public void B1_CourageButtonOpensSpellsOneCastPerTurnAndTellsOfTheDeadHero() {
    var player = BattleSceneBuilder.NewGame();
    player.AddSpell("Pirate.Shot");
    player.AddSpell("Pirate.Heal");
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 1, 0, 2, PlayerSide.Left)
        .Add("ToughGuy", 5, 1, 0).Add("Pirate", 10, 5, 1).Start();
    Crit(b.Stack("HeroPirate"), 0);
    var enemy = b.Stack("Pirate", 1);
    b.user.courage = 10;

    b.state.PressRageButton();
    EngineLoop.Run(2);
    var popup = b.user.currentSpellsPopup;
    Assert.Equal(new[] { "Pirate.Heal", "Pirate.Shot" }, popup.spellButtons.Select(x => x.name).OrderBy(x => x));
    Assert.Equal(10, popup.currentMana);
    popup.spellButtons.First(x => x.name == "Pirate.Shot").SimulateTap();
    b.Input();
    Assert.Equal(FieldTileAccent.Selected, b.Tile(5, 1).accent);
    Assert.Equal(FieldTileAccent.Selected2, b.Tile(0, 1).accent);
    Assert.Equal(FieldTileAccent.None, b.Tile(0, 2).accent);
    b.state.Act(b.Tile(5, 1));
    b.Input();
    // Leadership damage (100), faded by distance 5 to 60 %.
    Assert.Equal(160, Pool(enemy));
    Assert.Equal(7, b.user.courage);
    Assert.Equal(7, b.scene.rageButton.value);
    Assert.Equal(FieldTileAccent.None, b.Tile(5, 1).accent);

    // A second spell in the same turn is refused; closing the popup changes nothing.
    b.Cast("Pirate.Heal");
    Assert.IsType<ActionMelee>(b.state.action);
    Assert.Equal(7, b.user.courage);
    b.state.PressRageButton();
    EngineLoop.Run(2);
    b.user.currentSpellsPopup.closeButton.SimulateTap();
    b.Input();
    Assert.False(b.user.currentSpellsPopup);

    // The tough guys kill the hero; on the pirate's next turn the button only tells so.
    b.state.EndTurn();
    b.Input();
    b.state.EndTurn();
    b.Input();
    Assert.Same(b.Stack("Pirate"), b.state.stack);
    Assert.True(b.Stack("HeroPirate").isDead);
    Assert.Equal("hero_dead", ((Braveland.Book3.RageButton)b.scene.rageButton).statusSprite.currentSprite);
    b.state.PressRageButton();
    b.Input();
    Assert.Equal(Localization.GetMessage("Popups.CourageDead.Text"), ((AlertPopup)Popup.top).text);
    b.CloseResult();
    Assert.True(b.state.isWaiting);
    Assert.Equal(0, Popup.popupsCount);
  }

  [Fact]
  public void B2_PirateSkillsAndItemsShapeTheStacks() {
    var player = BattleSceneBuilder.NewGame("PowerAnger", "PowerEagleEye", "PowerWeaponMaster",
        "EnduranceMuscle", "EnduranceArmor", "EnduranceCaution");
    Equip(player, "AccessoryPDeadHead");
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 1, 0, 0, PlayerSide.Left)
        .Add("Shipboy", 1, 0, 2, PlayerSide.Left).Add("PirateGirl", 1, 1, 2, PlayerSide.Left)
        .Add("Possessed", 1, 1, 0, PlayerSide.Left).Add("PirateGirl", 1, 5, 1).Start();
    var hero = b.Stack("HeroPirate");
    var girl = b.Stack("PirateGirl");
    var enemy = b.Stack("PirateGirl", 1);

    Assert.Equal(25, b.Stack("Pirate").hitPoints);
    Assert.Equal(11, b.Stack("Shipboy").hitPoints);
    Assert.Equal(17, girl.hitPoints);
    Assert.Equal(35, b.Stack("Possessed").hitPoints);
    var special = (TargetedCreatureAction)b.Stack("Possessed").creature.specialActions[0];
    Assert.Equal(3, ((ActionTargetingBuffLevel)special.targeting).maxLevel);
    // Anger and caution on every stack; the damage bonus on all but the hero, by how they fight.
    Assert.Equal(new[] { 2, 3, 3, 3, 3, 0 }, new[] { hero, b.Stack("Pirate"), b.Stack("Shipboy"), girl,
        b.Stack("Possessed"), enemy }.Select(s => s.effects.Count));
    Assert.Equal(1f, hero.GetEffectiveAttributes().damageFactor);
    Assert.Equal(1.1f, girl.GetEffectiveAttributes().damageFactor, 4);
    Assert.Equal(1.1f, b.Stack("Pirate").GetEffectiveAttributes().damageFactor, 4);

    // The enemy shooter's 10 damage on the hero is cut by caution to 9.
    Crit(enemy, 0, 10);
    b.TurnOf("Shipboy");
    Assert.Equal(1, hero.hitPoints);
    Assert.False(hero.isDead);
  }

  [Fact]
  public void B3_BlessingTreasureChargeAndRewardsOnAWin() {
    var player = BattleSceneBuilder.NewGame("CourageCharge", "CourageLucky", "EnduranceStudy", "EnduranceFirstAid");
    player.HasBlessing = true;
    Equip(player, "AccessoryPCompass");
    var gold = player.Gold;
    var xp = player.XP;
    BattleScene.missionNode = "node";
    var b = new BattleSceneBuilder(4, 3).AddHero(0, 1).Add("Pirate", 20, 0, 2, PlayerSide.Left)
        .Add("PirateGirl", 1, 0, 0, PlayerSide.Left).Add("Shipboy", 3, 3, 1);
    var sprite = new GameObject("Treasure").AddComponent<PPSprite>();
    sprite.gameObject.SetActive(false);
    b.script.treasurePrototype = sprite;
    b.script.chargeEffect = new GameObject("Charge").AddComponent<ActionEffect>();
    b.script.chargeEffect.initiative = 10;
    b.Start();

    var pirate = b.Stack("Pirate");
    Assert.Equal(1.25f, pirate.GetEffectiveAttributes().damageFactor);
    Assert.Equal(1f, b.Stack("Shipboy").GetEffectiveAttributes().damageFactor);
    var charged = new[] { b.Stack("HeroPirate"), pirate, b.Stack("PirateGirl") }
        .Select(s => s.effects.OfType<ActionEffect.CastEffect>().Count()).ToArray();
    Assert.Equal(1, charged[0] + charged[1]);
    Assert.Equal(0, charged[2]);

    // The treasure shows on the hero's turn only; the hero steps on it and finds gold.
    var treasure = b.scene.field.tiles.Cast<FieldTile>().Single(t => t.GetComponentInChildren<PPSprite>());
    var mark = treasure.GetComponentInChildren<PPSprite>();
    Assert.Equal(0f, mark.opacity);
    b.TurnOf("HeroPirate");
    Assert.Equal(1f, mark.opacity);
    b.state.Move(treasure);
    b.Input();
    var coins = treasure.GetComponentInChildren<FieldTileIndicator>();
    var found = int.Parse(coins.GetComponentInChildren<PPTextLabel>().text);
    Assert.True(found > 0);
    EngineLoop.Run(20);
    Assert.False(mark);

    b.TurnOf("Pirate");
    b.state.Move(new[] { b.Tile(2, 1), b.Tile(3, 2) }.First(t => !t.creature));
    b.Input();
    b.state.Act(b.Tile(3, 1));
    b.Input();
    // 3 shipboys: 15 XP (+10 %), 30 gold and the treasure (+10 %), nothing lost.
    Assert.Equal(16, BattleResult.xp);
    Assert.Equal(30 + found + (30 + found) / 10, BattleResult.goldPlus);
    Assert.Equal(0, BattleResult.goldMinus);
    Assert.False(player.HasBlessing);
    b.CloseResult();
    Assert.Equal(gold + BattleResult.goldPlus, player.Gold);
    Assert.Equal(xp + 16, player.XP);
    Assert.True(BattleScene.missionResult.Bool("win"));
    Assert.Contains(AchievementManager.reports, r => r.id == "to_arms");
    Assert.Equal("worldmap", Application.loadedLevelName);
  }

  [Fact]
  public void B3_CurseCutsDamageAndOnlyALossFromRoundTwoClearsIt() {
    var player = BattleSceneBuilder.NewGame("EnduranceFirstAid");
    player.HasCurse = true;
    for (var round = 1; round <= 2; round++) {
      EngineLoop.Reset();
      var b = new BattleSceneBuilder().Add("Shipboy", 2, 0, 1, PlayerSide.Left).Add("ToughGuy", 5, round, 1).Start();
      Assert.Equal(0.75f, b.Stack("Shipboy").GetEffectiveAttributes().damageFactor);
      if (round == 2) {
        b.state.EndTurn();
        b.Input();
        b.state.Move(b.Tile(1, 1));
        b.Input();
      }
      b.state.EndTurn();
      b.Input();
      Assert.True(b.Stack("Shipboy").isDead);
      Assert.Equal(round, b.scene.currentRound);
      Assert.Equal(round == 1, player.HasCurse);
      // 2 shipboys lost cost 20 gold, less 20 %.
      Assert.Equal(16, BattleResult.goldMinus);
      b.CloseResult();
    }
  }
}
