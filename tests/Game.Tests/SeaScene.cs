using System;
using Braveland.Book3;
using UnityEngine;

// The sea map as its scene holds it: the map with the Global story script, and the islands in
// the builder's hierarchy, each with its port node.
internal static class SeaScene {
  // Registers the loader and scene "worldmap_global"; fill adds nodes to the map and islands
  // under the builder (the given transform) on every load.
  public static void Register(Action<SeaWorldMap, Transform> fill) {
    EngineLoop.RegisterScene(WorldMap.sceneName, () => new GameObject("Loader").AddComponent<WorldMapLoader>());
    EngineLoop.RegisterScene("worldmap_global", () => {
      var builder = new GameObject("Builder");
      builder.SetActive(false);
      var map = new GameObject("Map").AddComponent<SeaWorldMap>();
      map.script = map.gameObject.AddComponent<WorldMapScript_Global>();
      map.hero = MapScene.Child<WorldMapHero>(map, "Hero");
      map.hero.gameObject.AddComponent<PPSprite>();
      map.view = MapScene.Child<WorldMapView>(map, "View");
      map.mapPieces = new SeaMapPiece[0];
      fill(map, builder.transform);
      builder.AddComponent<Braveland.Book3.WorldMapSceneBuilder>().map = map;
      builder.SetActive(true);
    });
  }

  // Island id at (x, y) under the builder, whose port is node "g_<id>" of type T there.
  public static T Island<T>(SeaWorldMap map, Transform builder, string id, float x, float y, bool enabled) where T : SeaNode {
    var port = MapScene.Child<T>(map, "g_" + id);
    port.transform.position = new Vector3(x, y, 0f);
    port.isEnabled = enabled;
    var island = new GameObject(id).AddComponent<SeaIsland>();
    island.transform.parent = builder;
    island.transform.position = port.transform.position;
    island.port = port;
    return port;
  }
}
