using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Braveland.Book3;
using UnityEngine;
using Xunit;
using static MapScene;

// Builds the sea map's scene ("worldmap_global") as the engine loads it: the SeaWorldMap with the
// global story script, the event indicator prefab, the g_utility node with the four sea battles,
// and the islands in the builder's hierarchy; and plays sea events through.
internal static class SeaScene {
  // fill adds nodes and map pieces to the map, islands to the builder.
  public static void Register(Action<SeaWorldMap, Transform> fill) {
    EngineLoop.RegisterScene(WorldMap.sceneName, () => new GameObject("Loader").AddComponent<WorldMapLoader>());
    EngineLoop.RegisterScene("worldmap_global", () => {
      var builder = new GameObject("Builder");
      builder.SetActive(false);
      var map = new GameObject("Map").AddComponent<SeaWorldMap>();
      map.script = map.gameObject.AddComponent<WorldMapScript_Global>();
      map.hero = Child<WorldMapHero>(map, "Hero");
      map.view = Child<WorldMapView>(map, "View");
      // The indicator prefab is active under an inactive shelf, so its clones play.
      var shelf = new GameObject("Prefabs");
      shelf.SetActive(false);
      map.eventIndicator = Child<SeaEventIndicator>(shelf.transform, "EventIndicator");
      map.eventIndicator.gameObject.AddComponent<IndicatorClip>();
      map.mapPieces = new SeaMapPiece[0];
      var utility = Spot<Node>(map, "g_utility", 1000f, null, false);
      foreach (var name in new[] { "Traders", "Bandits", "Kingdom", "Ghosts" }) Event<SeaBattleUtilityEvent>(utility, name);
      fill(map, builder.transform);
      var ui = new GameObject("UI").AddComponent<WorldMapSceneUI>();
      ui.rewardPopupPrototype = Prototype<RewardPopup>();
      var component = builder.AddComponent<Braveland.Book3.WorldMapSceneBuilder>();
      component.map = map;
      component.ui = ui;
      builder.SetActive(true);
    });
  }

  // Sea node T name at (x, 0) with a spot sprite, joined by a road to from when given.
  public static T Spot<T>(WorldMap map, string name, float x, Node from = null, bool enabled = true) where T : Node {
    var node = Child<T>(map, name);
    node.transform.position = new Vector3(x, 0f, 0f);
    node.gameObject.AddComponent<PPSprite>().startSprite = "spot";
    node.isEnabled = enabled;
    if (from) map.roads = (map.roads ?? new Road[0]).Append(new Road { from = from, to = node }).ToArray();
    return node;
  }

  // Island name (a map id) in the builder's hierarchy, sailing from port to startNode.
  public static SeaIsland Island(Transform builder, string name, SeaNode port, string startNode = null) {
    var island = Child<SeaIsland>(builder, name);
    island.port = port;
    island.startNode = startNode;
    return island;
  }

  // Seeds Random with the first seed whose rolls make draws true, so that the code rolls the same.
  public static void Seed(Func<bool> draws) {
    var seed = 0;
    for (UnityEngine.Random.seed = seed; !draws(); UnityEngine.Random.seed = ++seed) { }
    UnityEngine.Random.seed = seed;
  }

  // Runs routine on the map until it ends or the map is left, giving every question the first
  // answer and closing every popup; returns the lines, alert texts and reward sprites in order.
  public static List<string> Play(WorldMap map, IEnumerator routine) {
    var texts = new List<string>();
    var done = false;
    map.StartCoroutine(Then(routine, () => done = true));
    for (var frame = 0; !done && map; frame++) {
      Assert.True(frame < 900);
      var chat = Chat.current;
      var popup = Popup.top;
      if (chat && chat.isWaiting) {
        texts.Add(chat.line);
        if (chat.answers == null) chat.Tap();
        else chat.Answer(0);
      } else if (popup && popup.isVisible) {
        texts.Add(popup is AlertPopup alert ? alert.text : ((RewardPopup)popup).sprite);
        popup.transform.Find("Ok").GetComponent<PPButtonBase>().SimulateTap();
      }
      EngineLoop.Frame();
    }
    return texts;
  }

  static IEnumerator Then(IEnumerator routine, Action done) {
    yield return routine;
    done();
  }
}

// Plays the indicator's animation clip: its release key half a second in, its end event at one
// second.
internal class IndicatorClip : MonoBehaviour {
  float _time;

  void Update() {
    _time += Time.deltaTime;
    var indicator = GetComponent<SeaEventIndicator>();
    if (_time >= 0.5f) indicator.release = true;
    if (_time >= 1f) indicator.DestroyGameObject();
  }
}
