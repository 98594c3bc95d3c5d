/*
 * Plays the pirate chapter's battle rules end to end. Each test starts a new game with chosen
 * skills, items or spells and lays out a field with BattleSceneBuilder. It then drives the scene
 * through its state's Act, Move, EndTurn, SelectSpecial and PressRageButton calls, and steps the
 * world with Input or EngineLoop.Run before checking stacks, courage, popups and battle results.
 * Crit, Pool and Equip are shared helpers that pin attack rolls, measure a stack's total health
 * and equip items by resource name.
 */
using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using Book3Player = Braveland.Book3.GameData.Player;

// B1-B6: battles built in code the way the engine loads them, played through the scene's own
// turn loop with the user's choices, the courage button and the spells popup.
public class BattleTests {
  /// <summary>
  /// xUnit builds a new instance for every test, so the engine loop is reset before each one and no
  /// stacks, popups or globals carry over.
  /// </summary>
  public BattleTests() {
    EngineLoop.Reset();
  }

  /// <summary>
  /// Makes rolls predictable: sets the critical chance of the stack's default attack and, when
  /// damage is positive, fixes its minimum and maximum to that value. Melee and ranged actions each
  /// keep their own damage field, hence the two branches; a default action that is neither melee
  /// nor ranged fails the cast to ActionRanged.
  /// </summary>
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

  /// <summary>
  /// A stack's whole health: every creature but the top one at full health plus the top one's
  /// current hit points. For example, 5 creatures of 100 with the top one at 60 give 4 * 100 + 60 =
  /// 460.
  /// </summary>
  private static int Pool(CreatureStack s) {
    return (s.count - 1) * s.creature.attributes.maxHitPoints + s.hitPoints;
  }

  /// <summary>
  /// Loads the item asset from the chapter's item folder by its name and equips it on the given
  /// player.
  /// </summary>
  private static void Equip(Book3Player player, string item) {
    player.EquipItem(Resources.Load<Item>("Book 3/Items/" + item));
  }

  [Fact]
  public void B1_CourageFromHitsCriticalsKillsAndHeroHitsUpToTheCap() {
    // The three courage skills make the button start at 3, as checked below.
    BattleSceneBuilder.NewGame("CourageRage", "CourageInspiration", "CourageFurious");
    // The hero and five pirates are on the left, with one shipboy beside the hero at (1,0) and
    // another at (3,1) next to the pirates.
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 5, 2, 1, PlayerSide.Left)
        .Add("Shipboy", 1, 1, 0).Add("Shipboy", 1, 3, 1).Start();
    var hero = b.Stack("HeroPirate");
    // Every critical is switched off except the pirates', which always land, so each courage gain
    // below is exact.
    Crit(hero, 0);
    Crit(b.Stack("Pirate"), 100);
    Crit(b.Stack("Shipboy"), 0);
    Crit(b.Stack("Shipboy", 1), 0);
    Assert.Equal(3, b.scene.rageButton.value);

    // The hero's hit (+1) and the retaliation on the hero (+1); the first shipboy's hit on the hero
    // (+1, the hero's retaliation adds nothing); the second dies on the pirate's retaliation (+1).
    b.state.Act(b.Tile(1, 0));
    // Input lets the attack, the enemy turns and the retaliations play out until control comes
    // back to the player's pirates.
    b.Input();
    Assert.Same(b.Stack("Pirate"), b.state.stack);
    Assert.True(b.Stack("Shipboy", 1).isDead);
    // The starting 3 plus the four gains of 1 give 7, and the button shows the same value.
    Assert.Equal(7, b.user.courage);
    Assert.Equal(7, b.scene.rageButton.value);

    // A critical kill after a move: hit, critical and kill are +3, capped at the maximum.
    b.user.courage = 18;
    // The pirates move next to the shipboy left at (1,0) and kill it with a certain critical,
    // which ends the battle.
    b.state.Move(b.Tile(1, 1));
    b.Input();
    b.state.Act(b.Tile(1, 0));
    b.Input();
    Assert.Equal(20, b.user.courage);
    Assert.True(b.scene.isOver);
  }

  // An effect that takes the hero's turns disables the courage button, which then only tells so.
  // The hero here is a live copy, which keeps its copy's object name.
  [Fact]
  public void B1_HeroLosingItsTurnsDisablesTheCourageButton() {
    // The spell is learned so the hero has something to cast; the test only checks that the popup
    // does not open.
    BattleSceneBuilder.NewGame().AddSpell("Pirate.Shot");
    var b = new BattleSceneBuilder();
    b.Live("HeroPirate", 1, 0, 1, PlayerSide.Left);
    b.Add("Pirate", 1, 0, 2, PlayerSide.Left).Add("Pirate", 10, 5, 1).Start();
    // An effect with skipTurn set, put on the hero as a cast effect, makes the turn order pass
    // over the hero.
    var stun = new GameObject("Stun").AddComponent<ActionEffect>();
    stun.skipTurn = true;
    b.Stack("HeroPirate").effects.Add(new ActionEffect.CastEffect(stun));
    b.user.courage = 10;
    b.TurnOf("Pirate");
    // Ending the pirate's turn lets the enemy act and the round wrap, skipping the hero.
    b.state.EndTurn();
    b.Input();
    // The round comes back to the pirate: the hero's turn was skipped.
    Assert.Equal("Pirate", b.state.stack.creature.metadata.className);
    b.state.PressRageButton();
    b.Input();
    Assert.Equal(Localization.GetMessage("Popups.CourageDisabled.Text"), ((AlertPopup)Popup.top).text);
    // The button shows only the alert and opens no spells popup.
    Assert.False(b.user.currentSpellsPopup);
  }

  [Fact]
  public void B1_CourageButtonOpensSpellsOneCastPerTurnAndTellsOfTheDeadHero() {
    var player = BattleSceneBuilder.NewGame();
    player.AddSpell("Pirate.Shot");
    player.AddSpell("Pirate.Heal");
    // The enemies are five tough guys next to the hero at (1,0) and ten pirates at (5,1).
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 1, 0, 2, PlayerSide.Left)
        .Add("ToughGuy", 5, 1, 0).Add("Pirate", 10, 5, 1).Start();
    Crit(b.Stack("HeroPirate"), 0);
    // Index 1 picks the enemy pirate stack, because the player's pirate stack was added first.
    var enemy = b.Stack("Pirate", 1);
    b.user.courage = 10;

    b.state.PressRageButton();
    // Two frames let the spells popup appear.
    EngineLoop.Run(2);
    var popup = b.user.currentSpellsPopup;
    // Each button is named after its spell; sorting makes the check independent of button order.
    Assert.Equal(new[] { "Pirate.Heal", "Pirate.Shot" }, popup.spellButtons.Select(x => x.name).OrderBy(x => x));
    // The popup spends courage as mana, so it shows the 10 set above.
    Assert.Equal(10, popup.currentMana);
    popup.spellButtons.First(x => x.name == "Pirate.Shot").SimulateTap();
    b.Input();
    // After Shot is picked, the target tile is marked Selected and the hero's tile Selected2,
    // while the friendly pirate's tile stays unmarked.
    Assert.Equal(FieldTileAccent.Selected, b.Tile(5, 1).accent);
    Assert.Equal(FieldTileAccent.Selected2, b.Tile(0, 1).accent);
    Assert.Equal(FieldTileAccent.None, b.Tile(0, 2).accent);
    b.state.Act(b.Tile(5, 1));
    b.Input();
    // Leadership damage (100), faded by distance 5 to 60 %.
    Assert.Equal(160, Pool(enemy));
    // The cast costs 3, taking courage from 10 to 7, and the button follows.
    Assert.Equal(7, b.user.courage);
    Assert.Equal(7, b.scene.rageButton.value);
    Assert.Equal(FieldTileAccent.None, b.Tile(5, 1).accent);

    // A second spell in the same turn is refused; closing the popup changes nothing.
    b.Cast("Pirate.Heal");
    // The refused cast leaves the default melee action selected and does not touch courage.
    Assert.IsType<ActionMelee>(b.state.action);
    Assert.Equal(7, b.user.courage);
    b.state.PressRageButton();
    EngineLoop.Run(2);
    // Closing with the close button must leave no popup behind.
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
    // The button's status sprite switches to the dead-hero image.
    Assert.Equal("hero_dead", ((Braveland.Book3.RageButton)b.scene.rageButton).statusSprite.currentSprite);
    b.state.PressRageButton();
    b.Input();
    Assert.Equal(Localization.GetMessage("Popups.CourageDead.Text"), ((AlertPopup)Popup.top).text);
    // Closing the alert returns the state to waiting, with no popup left open.
    b.CloseResult();
    Assert.True(b.state.isWaiting);
    Assert.Equal(0, Popup.popupsCount);
  }

  [Fact]
  public void B2_PirateSkillsAndItemsShapeTheStacks() {
    // Three Power and three Endurance skills plus the dead head accessory raise the stacks' health
    // and add effects.
    var player = BattleSceneBuilder.NewGame("PowerAnger", "PowerEagleEye", "PowerWeaponMaster",
        "EnduranceMuscle", "EnduranceArmor", "EnduranceCaution");
    Equip(player, "AccessoryPDeadHead");
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 1, 0, 0, PlayerSide.Left)
        .Add("Shipboy", 1, 0, 2, PlayerSide.Left).Add("PirateGirl", 1, 1, 2, PlayerSide.Left)
        .Add("Possessed", 1, 1, 0, PlayerSide.Left).Add("PirateGirl", 1, 5, 1).Start();
    var hero = b.Stack("HeroPirate");
    var girl = b.Stack("PirateGirl");
    var enemy = b.Stack("PirateGirl", 1);

    // Health of the player's creature types after the endurance skills and the accessory.
    Assert.Equal(25, b.Stack("Pirate").hitPoints);
    Assert.Equal(11, b.Stack("Shipboy").hitPoints);
    Assert.Equal(17, girl.hitPoints);
    Assert.Equal(35, b.Stack("Possessed").hitPoints);
    // The Possessed's special can target buffs up to level 3.
    var special = (TargetedCreatureAction)b.Stack("Possessed").creature.specialActions[0];
    Assert.Equal(3, ((ActionTargetingBuffLevel)special.targeting).maxLevel);
    // Anger and caution on every stack; the damage bonus on all but the hero, by how they fight.
    Assert.Equal(new[] { 2, 3, 3, 3, 3, 0 }, new[] { hero, b.Stack("Pirate"), b.Stack("Shipboy"), girl,
        b.Stack("Possessed"), enemy }.Select(s => s.effects.Count));
    // Only the hero keeps the plain factor of 1; the player's other fighters get 1.1.
    Assert.Equal(1f, hero.GetEffectiveAttributes().damageFactor);
    Assert.Equal(1.1f, girl.GetEffectiveAttributes().damageFactor, 4);
    Assert.Equal(1.1f, b.Stack("Pirate").GetEffectiveAttributes().damageFactor, 4);

    // The enemy shooter's 10 damage on the hero is cut by caution to 9.
    Crit(enemy, 0, 10);
    // Moving on to the shipboy's turn lets the enemy shooter act first; the hero's 10 hit points,
    // less the 9 that get through, leave 1.
    b.TurnOf("Shipboy");
    Assert.Equal(1, hero.hitPoints);
    Assert.False(hero.isDead);
  }

  [Fact]
  public void B3_BlessingTreasureChargeAndRewardsOnAWin() {
    var player = BattleSceneBuilder.NewGame("CourageCharge", "CourageLucky", "EnduranceStudy", "EnduranceFirstAid");
    // The blessing is spent by this battle, as checked after the win.
    player.HasBlessing = true;
    Equip(player, "AccessoryPCompass");
    var gold = player.Gold;
    var xp = player.XP;
    // A mission node is set so that the battle writes a mission result.
    BattleScene.missionNode = "node";
    // A 4 by 3 field, with three enemy shipboys at (3,1) and the player's stacks on the left edge.
    var b = new BattleSceneBuilder(4, 3).AddHero(0, 1).Add("Pirate", 20, 0, 2, PlayerSide.Left)
        .Add("PirateGirl", 1, 0, 0, PlayerSide.Left).Add("Shipboy", 3, 3, 1);
    // The treasure marker is copied from an inactive sprite prototype, and the charge effect gets
    // an initiative value of 10.
    var sprite = new GameObject("Treasure").AddComponent<PPSprite>();
    sprite.gameObject.SetActive(false);
    b.script.treasurePrototype = sprite;
    b.script.chargeEffect = new GameObject("Charge").AddComponent<ActionEffect>();
    b.script.chargeEffect.initiative = 10;
    b.Start();

    var pirate = b.Stack("Pirate");
    // The player's pirates get 1.25 here, while the enemy shipboys stay at 1.
    Assert.Equal(1.25f, pirate.GetEffectiveAttributes().damageFactor);
    Assert.Equal(1f, b.Stack("Shipboy").GetEffectiveAttributes().damageFactor);
    // The charge effect lands on exactly one of the hero and the pirates, and never on the girl.
    var charged = new[] { b.Stack("HeroPirate"), pirate, b.Stack("PirateGirl") }
        .Select(s => s.effects.OfType<ActionEffect.CastEffect>().Count()).ToArray();
    Assert.Equal(1, charged[0] + charged[1]);
    Assert.Equal(0, charged[2]);

    // The treasure shows on the hero's turn only; the hero steps on it and finds gold.
    var treasure = b.scene.field.tiles.Cast<FieldTile>().Single(t => t.GetComponentInChildren<PPSprite>());
    var mark = treasure.GetComponentInChildren<PPSprite>();
    // The marker stays invisible until the hero's turn.
    Assert.Equal(0f, mark.opacity);
    b.TurnOf("HeroPirate");
    Assert.Equal(1f, mark.opacity);
    b.state.Move(treasure);
    b.Input();
    var coins = treasure.GetComponentInChildren<FieldTileIndicator>();
    // The coin indicator's label shows how much gold was found.
    var found = int.Parse(coins.GetComponentInChildren<PPTextLabel>().text);
    Assert.True(found > 0);
    // After twenty frames the marker has been destroyed, so the Unity object tests false.
    EngineLoop.Run(20);
    Assert.False(mark);

    b.TurnOf("Pirate");
    // The pirates step onto whichever of the two tiles is free, then attack the shipboys at (3,1).
    b.state.Move(new[] { b.Tile(2, 1), b.Tile(3, 2) }.First(t => !t.creature));
    b.Input();
    b.state.Act(b.Tile(3, 1));
    b.Input();
    // 3 shipboys: 15 XP (+10 %), 30 gold and the treasure (+10 %), nothing lost.
    Assert.Equal(16, BattleResult.xp);
    // The gold bonus uses integer division; with 20 found, for example, 50 + 50 / 10 = 55.
    Assert.Equal(30 + found + (30 + found) / 10, BattleResult.goldPlus);
    Assert.Equal(0, BattleResult.goldMinus);
    // Winning uses up the blessing.
    Assert.False(player.HasBlessing);
    b.CloseResult();
    // Closing the result adds the gold and XP to the player, stores a win in the mission result,
    // reports to_arms and loads the world map.
    Assert.Equal(gold + BattleResult.goldPlus, player.Gold);
    Assert.Equal(xp + 16, player.XP);
    Assert.True(BattleScene.missionResult.Bool("win"));
    Assert.Contains(AchievementManager.reports, r => r.id == "to_arms");
    Assert.Equal("worldmap", Application.loadedLevelName);
  }

  [Fact]
  public void B3_CurseCutsDamageAndAWinOrALossFromRoundTwoClearsIt() {
    var player = BattleSceneBuilder.NewGame("EnduranceFirstAid");
    player.HasCurse = true;
    // In round 1 the tough guys stand right beside the shipboys; in round 2 they are one tile
    // away, so the shipboys first walk up to them and die in round 2.
    for (var round = 1; round <= 2; round++) {
      EngineLoop.Reset();
      var b = new BattleSceneBuilder().Add("Shipboy", 2, 0, 1, PlayerSide.Left).Add("ToughGuy", 5, round, 1).Start();
      // The curse cuts the shipboys' damage factor to 0.75.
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
      // A loss in round 1 keeps the curse; a loss in round 2 clears it.
      Assert.Equal(round == 1, player.HasCurse);
      // 2 shipboys lost cost 20 gold, less 20 %.
      Assert.Equal(16, BattleResult.goldMinus);
      b.CloseResult();
    }
    // A win clears it too: the shipboy falls on the pirates' retaliation.
    EngineLoop.Reset();
    player.HasCurse = true;
    // The builder's Start returns the builder, so the battle can be checked as over in one line.
    Assert.True(new BattleSceneBuilder().Add("Pirate", 20, 0, 1, PlayerSide.Left).Add("Shipboy", 1, 1, 1).Start().scene.isOver);
    Assert.False(player.HasCurse);
  }

  // A spell made in code under an inactive holder, learned in the slot.
  private static T Learn<T>(Book3Player player, int slot, ActionTargetSide side) where T : TargetedSpell {
    // The spell is parented to an inactive holder, so it is inactive in the hierarchy. Its
    // className repeats the object name, "Test." plus the type name, which the tests pass to Cast.
    // With ActionTargetSide.None no targeting component is added.
    var holder = new GameObject("Template");
    holder.SetActive(false);
    var spell = new GameObject("Test." + typeof(T).Name).AddComponent<T>();
    spell.transform.parent = holder.transform;
    spell.className = spell.name;
    if (side != ActionTargetSide.None) {
      spell.targeting = spell.gameObject.AddComponent<ActionTargetingBase>();
      spell.targeting.side = side;
    }
    player.Spells[slot] = new PlayerSpell { Spell = spell };
    return spell;
  }

  [Fact]
  public void B4_HeroSpellsDamageHealBuffDispelAndSummon() {
    var player = BattleSceneBuilder.NewGame();
    foreach (var name in new[] { "Pirate.Heal", "Pirate.Buff", "Pirate.Debuff", "Pirate.Inspiration", "Pirate.Cannonade" })
      player.AddSpell(name);
    // Slot 5 holds a half-damage spell whose swing animation fires the "hit" event;
    // allowMultipleApply is set so that a single hit shows the event is not applied twice.
    var damage = Learn<HeroDamageSpell>(player, 5, ActionTargetSide.Enemy);
    damage.damageFactor = 0.5f;
    damage.allowMultipleApply = true;
    damage.actionAnimationEvent = "hit";
    damage.startActionAnimation = new GameObject("Swing").AddComponent<AnimationBase>();
    damage.startActionAnimation.eventName = "hit";
    damage.startActionAnimation.duration = 0.3f;
    // Slot 6 holds a full-damage splash spell that deals 30 % to the neighbours.
    var splash = Learn<HeroDamageSplashSpell>(player, 6, ActionTargetSide.Enemy);
    splash.damageFactor = 1f;
    splash.splashDamageFactor = 0.3f;
    // Slot 7 holds a summon of shipboys at half strength, limited to one live summon.
    var summon = Learn<HeroSummonSpell>(player, 7, ActionTargetSide.None);
    summon.creature = Resources.Load<Creature>("Creatures/Shipboy");
    summon.minFactor = summon.maxFactor = 0.5f;
    summon.summonLimit = 1;
    var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 3, 0, 0, PlayerSide.Left)
        .Add("PirateGirl", 2, 0, 2, PlayerSide.Left).Add("Pirate", 20, 5, 1).Add("Pirate", 20, 4, 0)
        .Add("Pirate", 20, 4, 2).Add("Pirate", 20, 4, 1).Start();
    Crit(b.Stack("HeroPirate"), 0);
    // Indices 1 to 4 skip the player's own pirate stack, which was added first.
    var enemies = Enumerable.Range(1, 4).Select(i => b.Stack("Pirate", i)).ToArray();
    var girl = b.Stack("PirateGirl");
    var pirate = b.Stack("Pirate");
    // Gives the named stack the turn and refills courage to 20, so the cost never blocks a cast.
    void Cast(string who, string spell, FieldTile target) {
      b.TurnOf(who);
      b.user.courage = 20;
      b.Cast(spell, target);
    }

    // 50 once, though the swing reports its event for several frames; then 100 on the fourth
    // enemy and 30 splashed on the three around it.
    Cast("HeroPirate", damage.name, b.Tile(5, 1));
    Cast("PirateGirl", splash.name, b.Tile(4, 1));
    Assert.Equal(new[] { 360, 410, 410, 340 }, enemies.Select(Pool));
    // Healing a pirate that has 5 hit points brings it to 22.
    pirate.hitPoints = 5;
    Cast("Pirate", "Pirate.Heal", pirate.tile);
    Assert.Equal(22, pirate.hitPoints);

    Cast("HeroPirate", "Pirate.Buff", girl.tile);
    Assert.Equal(1.25f, girl.GetEffectiveAttributes().damageFactor);
    // Two debuffs on the same enemy leave a single effect and a single 0.75 factor, so they do not
    // stack.
    Cast("PirateGirl", "Pirate.Debuff", enemies[0].tile);
    Cast("Pirate", "Pirate.Debuff", enemies[0].tile);
    Assert.Single(enemies[0].effects);
    Assert.Equal(0.75f, enemies[0].GetEffectiveAttributes().damageFactor);

    // Inspiration adds 0.1 to each friendly stack: the girl goes from 1.25 to 1.35 and the hero
    // from 1 to 1.1, while the debuffed enemy stays at 0.75.
    Cast("HeroPirate", "Pirate.Inspiration", null);
    Assert.Equal(1.35f, girl.GetEffectiveAttributes().damageFactor, 4);
    Assert.Equal(1.1f, b.Stack("HeroPirate").GetEffectiveAttributes().damageFactor, 4);
    Assert.Equal(0.75f, enemies[0].GetEffectiveAttributes().damageFactor);
    var before = enemies.Select(Pool).ToArray();
    // The cannonade hits three of the four enemy stacks, each for between 12 and 24.
    Cast("PirateGirl", "Pirate.Cannonade", null);
    var losses = enemies.Select((e, i) => before[i] - Pool(e)).Where(l => l != 0).ToArray();
    Assert.Equal(3, losses.Length);
    Assert.All(losses, l => Assert.InRange(l, 12, 24));

    // 50 health of 5-leadership shipboys; the limit of one kills the first summon at the second.
    Cast("Pirate", summon.name, null);
    var first = b.Stack("Shipboy");
    Assert.True(first.isSummoned);
    // 50 health of 5-leadership shipboys gives a count of 10, shown at full opacity at once.
    Assert.Equal(10, first.count);
    Assert.Equal(1f, first.creature.sprite.opacity);
    Cast("HeroPirate", summon.name, null);
    // Summoning again past the limit of one kills the first summon and keeps the new one.
    Assert.True(first.isDead);
    Assert.False(b.Stack("Shipboy", 1).isDead);
  }

  [Fact]
  public void B5_HeroSlotPutsInTheHeroBuiltFromThePlayer() {
    // Three setups: all three skills, brew only, and no skills.
    var configs = new[] { new[] { "PowerSeasoned", "PowerCleave", "PowerBrew" }, new[] { "PowerBrew" }, new string[0] };
    foreach (var skills in configs) {
      EngineLoop.Reset();
      var player = BattleSceneBuilder.NewGame(skills);
      var b = new BattleSceneBuilder().AddHero(0, 1).Add("Pirate", 1, 1, 1).Start();
      var hero = b.Stack("HeroPirate");
      var script = hero.creature.GetComponent<HeroPirateScript>();
      // The hero slot is swapped for the built hero, so the first stack no longer carries its
      // builder.
      Assert.False(b.scene.stacks[0].builder);
      Assert.Equal("HeroPirate", hero.creature.name);
      Assert.Equal(100, hero.creature.metadata.leadership);
      Assert.Equal(10, hero.hitPoints);
      Assert.Equal(1, script.mainAttack.damage.maxValue);
      // Cleave 1.6 x the main attack with the seasoned skill, else 1.4; brew 27 % of the hit
      // points, else 20 %.
      Assert.Equal(skills.Length == 3 ? 2 : 1, script.cleaveSpecial.damage.minValue);
      Assert.Equal(skills.Length == 3 ? 3 : 2, script.brewSpecial.value);
      // The first special is cleave with all three skills, brew with brew only, and null with no
      // skills.
      Assert.Same(skills.Length == 3 ? script.cleaveSpecial : skills.Length == 1 ? script.brewSpecial : null,
          (ActionBase)hero.creature.specialActions[0]);

      var enemy = b.Stack("Pirate");
      var strike = (ActionMelee)enemy.creature.defaultAction;
      // The enemy's strike is made harmless, so the hero's hit points change only through brew.
      strike.damage.minValue = strike.damage.maxValue = 0;
      hero.hitPoints = 5;
      script.cleaveSpecial.damage.criticalPercent = 0;
      b.state.SelectSpecial();
      b.Input();
      // Brew targets the hero's own tile; otherwise the hero attacks the enemy at (1,1).
      b.state.Act(skills.Length == 1 ? hero.tile : b.Tile(1, 1));
      b.Input();
      // Brew heals the hero from 5 by 2, to 7.
      Assert.Equal(skills.Length == 1 ? 7 : 5, hero.hitPoints);
      // The hero's special (cleave 2, brew none, plain attack 1), then its retaliation (1) on the
      // enemy's harmless strike.
      Assert.Equal(skills.Length == 3 ? 19 : skills.Length == 1 ? 21 : 20, enemy.hitPoints);
    }
  }

  [Fact]
  public void B6_CooksHealBoxShowsAtOnceHealsTheFirstComerAndFadesAway() {
    var player = BattleSceneBuilder.NewGame();
    // The cook book accessory changes the cook's healing item.
    Equip(player, "AccessoryPCookBook");
    var b = new BattleSceneBuilder().Add("Cook", 1, 0, 1, PlayerSide.Left).Add("Pirate", 1, 0, 0, PlayerSide.Left)
        .Add("Pirate", 1, 5, 1).Start();
    var special = (ActionTargetedPlaceHealingItem)b.Stack("Cook").creature.specialActions[0];
    // The prototype stays inactive, and the healing is 10.
    Assert.False(special.itemPrototype.gameObject.activeInHierarchy);
    Assert.Equal(10, special.healing);

    b.TurnOf("Cook");
    b.state.SelectSpecial();
    b.Input();
    b.state.Act(b.Tile(1, 0));
    b.Input();
    // The box is placed on the tile and is fully visible and animating at once.
    var placed = (HeroHealBoxProjectile)b.Tile(1, 0).healingItem;
    Assert.Equal(1f, placed.opacityController.opacity);
    Assert.True(placed.animator.enabled);

    var pirate = b.Stack("Pirate");
    // The first pirate to step on the tile heals from 5 by 10, to 15, and the box starts hiding.
    pirate.hitPoints = 5;
    b.TurnOf("Pirate");
    b.state.Move(b.Tile(1, 0));
    b.Input();
    Assert.Equal(15, pirate.hitPoints);
    Assert.True(placed.isHiding);
    EngineLoop.Run(2);
    // Two frames in, the box is partly faded and its animator is stopped.
    Assert.InRange(placed.opacityController.opacity, 0.01f, 0.99f);
    Assert.False(placed.animator.enabled);
    EngineLoop.Run(20);
    // After twenty more frames the box is destroyed and the tile heals nothing.
    Assert.False(placed);
    Assert.Equal(0, b.Tile(1, 0).healing);
  }
}
