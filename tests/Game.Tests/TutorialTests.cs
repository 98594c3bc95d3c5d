using System;
using System.Linq;
using Braveland.Book3;
using UnityEngine;
using Xunit;
using static TutorialScene;

// B7, B8: the battle tutorials and the intro mission, played through the scene's turn loop: the
// scripted moves, the bubbles in order on their tiles, the user's wrong choice refused and the
// right one taken.
public class TutorialTests {
  public TutorialTests() {
    EngineLoop.Reset();
  }

  private static Creature Kind(string className) {
    return Resources.Load<Creature>("Creatures/" + className);
  }

  [Fact]
  public void B7_Tutorial1_TheGhostWalksThenBubblesLeadThePirateToMoveAndStrike() {
    BattleSceneBuilder.NewGame();
    var b = Battle().Add("PirateGirl", 1, 0, 0, PlayerSide.Left);
    var pirate = b.Live("Pirate", 1, 0, 1, PlayerSide.Left);
    var tutorial = Intro(b, 5, b.Tile(5, 1)).tutorial;
    tutorial.pirate = pirate;
    tutorial.ghostTarget = b.Tile(3, 1);
    tutorial.pirateTarget = b.Tile(2, 1);
    b.Start(false);
    Talk(6);

    // The girl's turn is skipped, the ghost walks and ends its turn; the pirate's turn holds on
    // each bubble until it is tapped.
    var ghost = tutorial.ghost;
    var bubble = Shown("Tutorial3.Mission1.1", pirate.stack.tile);
    Assert.Equal((b.Tile(3, 1), pirate.stack, false), (ghost.tile, b.state.stack, b.state.isWaiting));
    bubble.Tap();
    Shown("Tutorial3.Mission1.2", b.Tile(0, 1)).Tap();
    Shown("Tutorial3.Mission1.3", b.Tile(2, 1)).Tap();
    var arrow = Shown("Tutorial3.Mission1.4", b.Tile(2, 1), true);
    b.Input();
    b.state.Move(b.Tile(1, 1));
    b.Input();
    Assert.Equal((b.Tile(0, 1), true), (pirate.stack.tile, (bool)arrow));
    b.state.Move(b.Tile(2, 1));

    Shown("Tutorial3.Mission1.5", b.Tile(3, 1)).Tap();
    Assert.False(arrow);
    Shown("Tutorial3.Mission1.6", b.Tile(3, 1), true);
    b.Input();
    b.state.EndTurn();
    b.Input();
    Assert.Same(pirate.stack, b.state.stack);
    b.state.Act(b.Tile(3, 1));
    Assert.True(EngineLoop.RunUntil(() => ghost.hitPoints < 10, 100));
    var hitPoints = pirate.stack.hitPoints;

    // The ghost survives; its next turn and the girl's are skipped up to the pirate's.
    Shown("Tutorial3.Mission1.7", b.Tile(3, 1)).Tap();
    Shown("Tutorial3.Mission1.8", b.Tile(3, 1)).Tap();
    Assert.True(b.Input());
    Assert.Equal((pirate.stack, hitPoints, 5), (b.state.stack, pirate.stack.hitPoints, ghost.count));
  }

  [Fact]
  public void B7_Tutorial2_TheCloseUnitWalksUpThenTheArcherIsLedToShootIt() {
    BattleSceneBuilder.NewGame();
    var b = Battle().Add("PirateGirl", 1, 0, 1, PlayerSide.Left);
    var tutorial = Tutorial<BattleTutorial2>(b);
    tutorial.archerType = Kind("PirateGirl").metadata;
    tutorial.unitClose = b.Live("Pirate", 1, 3, 1);
    tutorial.unitFar = b.Live("Cannoneer", 1, 5, 0);
    tutorial.unitTarget = b.Tile(1, 1);
    b.Start(false);

    // The girl's and the cannoneer's turns are skipped; the close unit walks up; on the girl's
    // next turn the bubbles point at her, the far unit and the close one.
    Shown("Tutorial3.Mission2.1", b.Tile(0, 1)).Tap();
    var close = tutorial.unitClose.stack;
    var far = tutorial.unitFar.stack;
    Assert.Equal((b.Tile(1, 1), 2, 16), (close.tile, b.scene.currentRound, b.Stack("PirateGirl").hitPoints));
    var m = Shown("Tutorial3.Mission2.2", far.tile);
    Assert.Equal((true, false), (m.right, m.center));
    m.Tap();
    for (var i = 3; i <= 4; i++) {
      m = Shown("Tutorial3.Mission2." + i, close.tile);
      Assert.Equal((false, true), (m.right, m.center));
      m.Tap();
    }
    var arrow = Shown("Tutorial3.Mission2.5", close.tile, true);
    Assert.True(arrow.right);

    // Shooting the far unit is refused; the close one is hit.
    b.Input();
    b.state.Act(far.tile);
    b.Input();
    Assert.Equal(far.creature.attributes.maxHitPoints, far.hitPoints);
    b.state.Act(close.tile);
    b.Input();
    Assert.True(close.hitPoints < close.creature.attributes.maxHitPoints);
    Assert.False(arrow);
  }

  [Fact]
  public void B7_Tutorial3_AfterAPauseTheArcherIsLedToItsSpecialAndTheEnemyThenPlays() {
    BattleSceneBuilder.NewGame();
    var b = Battle().Add("Shipboy", 3, 0, 1, PlayerSide.Left);
    var tutorial = Tutorial<BattleTutorial3>(b);
    tutorial.archerType = Kind("Shipboy").metadata;
    tutorial.enemy = b.Live("Pirate", 1, 1, 1);
    b.Start(false);

    var m = Shown("Tutorial3.Mission3.1", b.scene.specialButton);
    Assert.True(m.down && Time.time >= 1f);
    m.Tap();
    var arrow = Shown("Tutorial3.Mission3.2", b.scene.specialButton, true);
    Assert.True(arrow.down);

    // A move is refused; the special is taken, then only the strike on the enemy.
    var archer = b.Stack("Shipboy");
    var enemy = tutorial.enemy.stack;
    b.Input();
    b.state.Move(b.Tile(0, 0));
    b.Input();
    Assert.Equal((b.Tile(0, 1), true), (archer.tile, (bool)arrow));
    b.state.SelectSpecial();
    Assert.True(Shown("Tutorial3.Mission3.3", enemy.tile, true).right);
    Assert.Same(archer.creature.specialActions[0], b.state.action);
    b.Input();
    b.state.EndTurn();
    b.Input();
    Assert.Same(archer, b.state.stack);
    b.state.Act(enemy.tile);
    Assert.True(EngineLoop.RunUntil(() => enemy.hitPoints < 22, 100));
    var pool = (archer.count, archer.hitPoints);

    // The enemy's turn plays as it would and hits the archer; the last bubble waits for its next turn.
    Shown("Tutorial3.Mission3.4", b.scene.specialButton).Tap();
    Assert.NotEqual(pool, (archer.count, archer.hitPoints));
    Assert.Equal((2, archer), (b.scene.currentRound, b.state.stack));
  }

  [Fact]
  public void B7_Tutorial4_TheHeroIsLedThroughTheCourageButtonToShootTheTarget() {
    var player = BattleSceneBuilder.NewGame();
    player.AddSpell("Pirate.Shot");
    player.AddSpell("Pirate.Heal");
    var b = Battle().AddHero(0, 1);
    var tutorial = Tutorial<BattleTutorial4>(b);
    tutorial.spell = Resources.Load<Spell>("Book 3/Spells/Pirate.Shot");
    tutorial.target = b.Live("ToughGuy", 1, 5, 1);
    b.Add("Pirate", 1, 5, 0).Start(false);

    // At the hero's turn: the courage button, then (too little courage) the wait for it, then the
    // target on the right.
    var m = Shown("Tutorial3.Mission4.1", b.scene.rageButton);
    Assert.True(m.down && m.right);
    b.user.courage = 0;
    m.Tap();
    Shown("Tutorial3.Mission4.2", b.scene.rageButton).Tap();
    var target = tutorial.target.stack;
    for (var i = 3; i <= 4; i++) {
      m = Shown("Tutorial3.Mission4." + i, target.tile);
      Assert.True(m.right && !m.center);
      m.Tap();
    }

    // With courage enough at the hero's next turn, the arrow at the button refuses a move until
    // the button is pressed.
    b.Input();
    b.user.courage = 3;
    b.state.EndTurn();
    var arrow = Shown("Tutorial3.Mission4.5", b.scene.rageButton, true);
    b.Input();
    b.state.Move(b.Tile(1, 1));
    b.Input();
    Assert.Equal((b.Tile(0, 1), true), (b.Stack("HeroPirate").tile, (bool)arrow));
    b.state.PressRageButton();
    EngineLoop.Run(2);
    var buttons = b.user.currentSpellsPopup.spellButtons;
    var shot = buttons.First(x => x.name == "Pirate.Shot");
    Shown("Tutorial3.Mission4.6", shot).Tap();
    Assert.False(arrow);
    arrow = Shown("Tutorial3.Mission4.7", shot, true);

    // The heal is refused (nothing cast); with the shot chosen, an aim at the other enemy is refused
    // and the aim at the target casts it.
    buttons.First(x => x.name == "Pirate.Heal").SimulateTap();
    b.Input();
    Assert.Equal((3, true), (b.user.courage, (bool)arrow));
    b.Cast("Pirate.Shot");
    Assert.True(Shown("Tutorial3.Mission4.8", target.tile, true).right);
    b.Input();
    b.state.Act(b.Tile(5, 0));
    b.Input();
    Assert.Equal((3, 22), (b.user.courage, b.Stack("Pirate").hitPoints));
    b.state.Act(target.tile);
    b.Input();
    Assert.Equal(0, b.user.courage);
    Assert.True(target.hitPoints < 60);
  }

  [Fact]
  public void B7_TutorialsWhoseStacksOrSpellAreMissingEndAtOnce() {
    var setups = new Action<BattleSceneBuilder, Creature>[] {
      (b, boy) => Tutorial<BattleTutorial2>(b).archerType = Kind("PirateGirl").metadata,
      (b, boy) => {
        Tutorial<BattleTutorial3>(b).archerType = boy.metadata;
        boy.specialActions[0].isLocked = true;
      },
      (b, boy) => Tutorial<BattleTutorial4>(b).spell = Resources.Load<Spell>("Book 3/Spells/Pirate.Shot"),
    };
    foreach (var setup in setups) {
      EngineLoop.Reset();
      BattleSceneBuilder.NewGame();
      var b = Battle();
      var boy = b.Live("Shipboy", 1, 0, 1, PlayerSide.Left);
      b.Add("Pirate", 1, 5, 1);
      setup(b, boy);
      b.Start();
      Assert.Equal((boy.stack, true, 1, null), (b.state.stack, b.state.isWaiting, b.scene.currentRound, Visible()));
    }
  }

  [Fact]
  public void B8_IntroMissionTalksSpawnsGhostsUnderLightningZeroesTheResultAndGoesToTheComic() {
    var player = BattleSceneBuilder.NewGame();
    var before = (player.XP, player.Gold);
    BattleScene.missionNode = "node";
    var b = Battle().Add("Pirate", 10, 1, 1, PlayerSide.Left).Add("Pirate", 10, 3, 1, PlayerSide.Left);
    var mission = Intro(b, 1, b.Tile(2, 0), b.Tile(3, 2));
    b.Start(false);
    var lines = Talk(2);
    Assert.Equal((null, false), (BattleScene.missionNode, b.scene.exitButton.IsEnabled));

    // The ghosts stand on their tiles unseen, the first one is the tutorial's; the lightning on
    // each tile fades them in over a second, before the captain speaks.
    Assert.True(EngineLoop.RunUntil(() => b.scene.cpuPlayer.aliveArmy.Count == 2, 10));
    var ghosts = b.scene.cpuPlayer.aliveArmy.ToArray();
    Func<(float, float)> opacity = () => (ghosts[0].creature.sprite.opacity, ghosts[1].creature.sprite.opacity);
    Assert.Equal((b.Tile(2, 0), b.Tile(3, 2), (0f, 0f)), (ghosts[0].tile, ghosts[1].tile, opacity()));
    Assert.Same(ghosts[0], mission.tutorial.ghost);
    EngineLoop.Run(15);
    Assert.InRange(opacity().Item2, 0.3f, 0.7f);
    Assert.True(new[] { b.Tile(2, 0), b.Tile(3, 2) }.SequenceEqual(mission.spawnLightnings.loadedAnimations.Select(a => a.target)));
    lines.AddRange(Talk(4));
    Assert.Equal((1f, 1f), opacity());

    // With no pirate given, tutorial 1 ends at once: the ghosts strike first and fall to the
    // pirates' retaliation. The closing talk plays; nothing is won or lost.
    lines.AddRange(Talk(5));
    EngineLoop.Run(3);
    Assert.Equal(new[] { "face_shipboy: B3Chat.Mission_H0_1.Show.1", "face_ghost: B3Chat.Mission_H0_1.Show.2",
        "face_captain_01: B3Chat.Mission_H0_1.Show.3", "face_captain_01: B3Chat.Mission_H0_1.Show.4",
        "face_hero_captain: B3Chat.Mission_H0_1.Show.5", "face_captain_01: B3Chat.Mission_H0_1.Show.6",
        "face_captain_01: B3Chat.Mission_H0_1.Win.1", "face_ghost: B3Chat.Mission_H0_1.Win.2",
        "face_shipboy: B3Chat.Mission_H0_1.Win.3", "face_captain_01: B3Chat.Mission_H0_1.Win.4",
        "face_shipboy: B3Chat.Mission_H0_1.Win.5" }, lines);
    Assert.True(ghosts.All(g => g.isDead));
    Assert.Equal((0, 0, 0, true), (BattleResult.xp, BattleResult.goldPlus, BattleResult.goldMinus, BattleResult.isConfigured));
    Assert.Equal((before, 0, "b3_comics_start_explode"), ((player.XP, player.Gold), Popup.popupsCount, Application.loadedLevelName));
    Assert.Null(BattleScene.missionResult);
  }
}
