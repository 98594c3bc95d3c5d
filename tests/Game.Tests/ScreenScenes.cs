using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Builds the screens' scenes in code the way the engine loads them, and plays comics through.
internal static class ScreenScenes {
  // T on a new object whose fields are set before it wakes, as a scene load does.
  public static T Add<T>(string name, Action<T> setup) where T : Component {
    var go = new GameObject(name);
    go.SetActive(false);
    var c = go.AddComponent<T>();
    setup(c);
    go.SetActive(true);
    return c;
  }

  public static PPTextureBundle Frame(string image) {
    return new PPTextureBundle { image = image };
  }

  // The chapter's main menu: a disabled 1536x1024 background with its items, the settings button
  // and the settings popup prefab, and Play with the start comic as a new game's scene.
  public static Braveland.Book3.MainMenuScreen MainMenu() {
    var background = Add<PPBackgroundArea>("Background", b => { b.size = new Vector2(1536, 1024); b.enabled = false; });
    var items = new GameObject("BackgroundItems").transform;
    var settings = new GameObject("Settings").AddComponent<PPButton>();
    var play = new GameObject("Play").AddComponent<PPButton>();
    return Add<Braveland.Book3.MainMenuScreen>("MainMenu", m => {
      m.playButton = play;
      m.newGameScene = "b3_comics_start";
      m.background = background;
      m.backgroundItems = items;
      m.settingsButton = settings;
      m.settingsPopup = Resources.Load<MainMenuSettingsPopup>("Book 3/Prefabs/MainMenuSettingsPopup");
    });
  }

  // Registers and loads the comic's scene, taps each caption, and returns "frame: caption" for each
  // one until the comic's scene is gone.
  public static List<string> Play(string scene, Func<ComicsScreen> build) {
    ComicsScreen screen = null;
    EngineLoop.RegisterScene(scene, () => screen = build());
    Application.LoadLevel(scene);
    EngineLoop.Frame();
    var seen = new List<string>();
    while (EngineLoop.RunUntil(() => !screen || (Chat.current && Chat.current.isWaiting), 100) && screen) {
      seen.Add(screen.frame.image + ": " + Chat.current.line);
      Chat.current.Tap();
      EngineLoop.Frame();
    }
    return seen;
  }

  // Localization is static: drops the listeners the loaders left and the loaded tables.
  public static void ResetLocalization() {
    const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
    var type = typeof(Localization);
    type.GetField("LoadLanguages", flags).SetValue(null, null);
    type.GetField("locales", flags).SetValue(null, null);
    type.GetField("messages", flags).SetValue(null, new Dictionary<string, string>());
    type.GetField("locale", flags).SetValue(null, SystemLanguage.English);
  }
}
