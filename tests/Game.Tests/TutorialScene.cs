using System.Collections.Generic;
using System.Linq;
using Braveland.Book3;
using UnityEngine;
using Xunit;

// Battle scenes for the tutorials, built as the engine loads them: the scene's bubble prototypes,
// the courage and special buttons in their places, the intro mission's script with its ghosts and
// lightning; and the user's taps on the bubbles and the chat lines.
internal static class TutorialScene {
  // A battle whose bubble prototypes mark each copy (Spawned), with the buttons placed apart.
  public static BattleSceneBuilder Battle() {
    var b = new BattleSceneBuilder();
    b.scene.tutorialMessageWaitPrototype = Bubble<BattleTutorialMessageCorner>();
    b.scene.tutorialMessageArrowPrototype = Bubble<BattleTutorialMessageArrow>();
    b.scene.specialButton = new GameObject("Special").AddComponent<PPButton>();
    b.scene.specialButton.transform.position = new Vector3(-300f, -200f, 0f);
    b.scene.rageButton.transform.position = new Vector3(300f, -200f, 0f);
    return b;
  }

  private static T Bubble<T>() where T : Component {
    var prototype = MapScene.Prototype<T>();
    prototype.gameObject.AddComponent<Spawned>();
    return prototype;
  }

  public static T Tutorial<T>(BattleSceneBuilder b) where T : BattleTutorialLogic {
    return (T)(b.scene.tutorial = b.scene.gameObject.AddComponent<T>());
  }

  // The intro mission as the battle's script: shipboy ghosts of count on the tiles, lightning
  // that fades each in over a second, tutorial 1 as the scene's tutorial.
  public static Mission_H0_1 Intro(BattleSceneBuilder b, int count, params FieldTile[] tiles) {
    var mission = b.scene.gameObject.AddComponent<Mission_H0_1>();
    b.scene.script = mission;
    b.scene.exitButton = new GameObject("Exit").AddComponent<PPButton>();
    var ghost = Resources.Load<Creature>("Creatures/Shipboy");
    mission.spawn = tiles.Select(t => new Mission_H0_1_Spawn { creature = ghost, count = count, tile = t }).ToArray();
    var fade = MapScene.Prototype<Mission_H0_1_Opacity>();
    fade.time = 1f;
    var lightnings = mission.spawnLightnings = new GameObject("Lightnings").AddComponent<Mission_H0_1_Lightnings>();
    lightnings.animation = fade;
    lightnings.parentTransform = lightnings.transform;
    mission.spawnAnimation = new GameObject("SpawnAnimation").AddComponent<AnimationChain>();
    mission.spawnAnimation.animations = new AnimationBase[] { lightnings };
    mission.tutorial = Tutorial<BattleTutorial1>(b);
    return mission;
  }

  private static BattleTutorialMessageCorner _last;

  // The newest bubble on show.
  public static BattleTutorialMessageCorner Visible() {
    return Spawned.all.Where(s => s).Select(s => s.GetComponent<BattleTutorialMessageCorner>()).LastOrDefault(m => m.isVisible);
  }

  // Runs until a bubble other than the last one shows; checks its text, its anchor's place and
  // whether it is an arrow.
  public static BattleTutorialMessageCorner Shown(string key, Component at, bool arrow = false) {
    Assert.True(EngineLoop.RunUntil(() => Visible() && Visible() != _last, 300));
    var message = _last = Visible();
    Assert.Equal((key, at.transform.position, arrow), (message.text, message.transform.position, message is BattleTutorialMessageArrow));
    return message;
  }

  // Taps through n chat lines and gives them back.
  public static List<string> Talk(int n) {
    var lines = new List<string>();
    for (var i = 0; i < n; i++) {
      Assert.True(EngineLoop.RunUntil(() => Chat.current && Chat.current.isWaiting, 300));
      lines.Add(Chat.current.line);
      Chat.current.Tap();
      EngineLoop.Frame();
    }
    return lines;
  }
}
