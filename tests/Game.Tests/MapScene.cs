using System;
using System.Linq;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using Book3Map = Braveland.Book3.WorldMap;

// Builds world-map scenes in code as the engine loads them (objects, components, fields; the
// builder woken last) and plays them as a player would: taps on nodes, chat lines and popups.
internal static class MapScene {
  // A new story game of this chapter in slot 0, with no reports yet and the tutorials off unless
  // asked for; seed places the items.
  public static Save NewGame(bool tutorials = false, int seed = 2) {
    ProductsManager.CurrentProductId = 2;
    Achievements.Load();
    UnityEngine.Random.seed = seed;
    var save = Save.NewGame(0);
    save.Progress.disableTutorial = !tutorials;
    AchievementManager.reports.Clear();
    return save;
  }

  // Registers the loader scene and scene "worldmap_<id>": a chapter map with story script T and
  // the map UI, put together by the chapter's scene builder; fill adds the nodes on every load.
  public static void Register<T>(string id, Action<Book3Map> fill) where T : WorldMapScript {
    EngineLoop.RegisterScene(WorldMap.sceneName, () => new GameObject("Loader").AddComponent<Braveland.Book3.WorldMapLoader>());
    EngineLoop.RegisterScene("worldmap_" + id, () => {
      var map = new GameObject("Map").AddComponent<Book3Map>();
      map.script = map.gameObject.AddComponent<T>();
      map.hero = Child<WorldMapHero>(map, "Hero");
      map.hero.gameObject.AddComponent<PPSprite>();
      map.view = Child<WorldMapView>(map, "View");
      map.tutorialMessageArrowPrototype = Prototype<BattleTutorialMessageArrow>();
      fill(map);
      var ui = new GameObject("UI").AddComponent<Braveland.Book3.WorldMapSceneUI>();
      ui.heroMenuButton = Child<PPSpriteButton>(ui, "HeroButton");
      ui.settingsMenuButton = Child<PPSpriteButton>(ui, "SettingsButton");
      ui.rewardPopupPrototype = Prototype<RewardPopup>();
      ui.heroPopupPrototype = HeroPrototype();
      ui.levelUpPopupPrototype = Prototype<LevelUpPopup>();
      var builder = new GameObject("Builder");
      builder.SetActive(false);
      var component = builder.AddComponent<Braveland.Book3.WorldMapSceneBuilder>();
      component.map = map;
      component.ui = ui;
      builder.SetActive(true);
    });
  }

  // Registers a battle scene that ends at once with that result and returns to the map.
  public static void Battle(string scene, Func<bool> win) {
    EngineLoop.RegisterScene(scene, () => {
      BattleScene.missionResult = new LitJson.JObject { ["win"] = win() };
      Application.LoadLevel(WorldMap.sceneName);
    });
  }

  // Goes to map id at node through ConfigureLevel and the loader (id null: back to the saved
  // place), and returns the new map.
  public static Book3Map Enter(string id = null, string node = null) {
    if (id != null) Book3Map.ConfigureLevel(id, node);
    var old = Book3Map.current;
    Application.LoadLevel(WorldMap.sceneName);
    return Arrive(old);
  }

  // Runs frames until a map other than old has placed its hero, and returns it.
  public static Book3Map Arrive(WorldMap old) {
    Until(() => Book3Map.current && Book3Map.current != old && Book3Map.current.heroNode);
    return Book3Map.current;
  }

  public static T Child<T>(Component parent, string name) where T : Component {
    var child = new GameObject(name).AddComponent<T>();
    child.transform.parent = parent.transform;
    return child;
  }

  // A popup prefab: inactive until instantiated.
  public static T Prototype<T>() where T : Component {
    var go = new GameObject(typeof(T).Name);
    go.SetActive(false);
    return go.AddComponent<T>();
  }

  // The hero-popup prefab with its header tabs: skills (the popup given) and army.
  public static HeroPopup HeroPrototype(Popup skills = null) {
    var hero = Prototype<HeroPopup>();
    hero.skillsButton = Child<PPButton>(hero, "Skills");
    hero.skillsButton.ComponentReference = skills;
    hero.armyButton = Child<PPButton>(hero, "Army");
    hero.armyButton.ComponentReference = Prototype<ArmyPopup>();
    return hero;
  }

  // Node name at (x, 0) with a spot sprite, joined by a road to from when given.
  public static Node Node(Book3Map map, string name, float x, Node from = null, bool enabled = true) {
    var node = Child<Node>(map, name);
    node.transform.position = new Vector3(x, 0f, 0f);
    node.gameObject.AddComponent<PPSprite>().startSprite = "spot";
    node.isEnabled = enabled;
    if (from) map.roads = (map.roads ?? new Road[0]).Append(new Road { from = from, to = node }).ToArray();
    return node;
  }

  // Event name of the node, enabled unless said otherwise.
  public static T Event<T>(Node node, string name, bool enabled = true) where T : NodeEvent {
    var e = Child<T>(node, name);
    e.isEnabled = enabled;
    return e;
  }

  // The first slot of the group that holds an item the new hero may use.
  public static string FilledSlot(string group) {
    return Enumerable.Range(1, 12).Select(i => group + i).First(slot => {
      var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem(slot);
      return item && item.minLevel <= 1;
    });
  }

  public static void Until(Func<bool> condition) {
    Assert.True(EngineLoop.RunUntil(condition, 900));
  }

  // Taps the node once the map takes input.
  public static void Tap(Node node) {
    Until(() => node.map.mapControlsEnabled);
    node.button.SimulateTap();
  }

  // Waits for the next chat line, taps it and returns it.
  public static string Line() {
    Until(() => Chat.current && Chat.current.isWaiting);
    var line = Chat.current.line;
    Chat.current.Tap();
    EngineLoop.Frame();
    return line;
  }

  // Waits for a popup of type T on top and taps its button (Ok, Yes, No, Gold, XP).
  public static T Tap<T>(string button = "Ok") where T : Popup {
    Until(() => Popup.top is T);
    var popup = (T)Popup.top;
    Assert.True(popup.transform.Find(button).GetComponent<PPButtonBase>().SimulateTap());
    return popup;
  }
}
