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
    // Leadership damage, faded by distance 5 to 60 %.
    var leadership = player.GetAttributeValue(PlayerAttribute.Leadership);
    Assert.Equal(220 - Mathf.RoundToInt(leadership * 0.6f), Pool(enemy));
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
}
