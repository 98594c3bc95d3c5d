// The engine's part for the chapter's start: builds the loader and main-menu scenes in code, runs
// frames until the main menu shows, taps its settings button, then Play, and prints what the game
// did. Play starts a new game on the first run and continues it on the next.
using System;
using System.Threading;
using Braveland.GameData;
using UnityEngine;

internal static class Program {
  private static T Add<T>(string name, Action<T> setup) where T : Component {
    var go = new GameObject(name);
    go.SetActive(false);
    var c = go.AddComponent<T>();
    setup(c);
    go.SetActive(true);
    return c;
  }

  private static int Main() {
    Braveland.Book3.MainMenuScreen menu = null;
    EngineLoop.RegisterScene("loader", () => Add<Braveland.Book3.LoaderBookScreen>("Loader",
        l => l.allowedLanguages = new[] { SystemLanguage.English, SystemLanguage.Russian }));
    EngineLoop.RegisterScene("mainmenu", () => {
      var background = Add<PPBackgroundArea>("Background", b => { b.size = new Vector2(1536, 1024); b.enabled = false; });
      var settings = new GameObject("Settings").AddComponent<PPButton>();
      var play = new GameObject("Play").AddComponent<PPButton>();
      menu = Add<Braveland.Book3.MainMenuScreen>("MainMenu", m => {
        m.playButton = play;
        m.newGameScene = "b3_comics_start";
        m.background = background;
        m.backgroundItems = new GameObject("BackgroundItems").transform;
        m.settingsButton = settings;
        m.settingsPopup = Resources.Load<MainMenuSettingsPopup>("Book 3/Prefabs/MainMenuSettingsPopup");
      });
    });

    // The stored ad period is marked unknown, so the ad line below waits for the served one.
    PlayerPrefs.SetInt("AdManager.InterstitialPeriod", -2);
    Application.LoadLevel("loader");
    if (!EngineLoop.RunUntil(() => menu && !Loader.current, 100)) {
      Console.WriteLine("The main menu did not show.");
      return 1;
    }
    Console.WriteLine("Scene: " + Application.loadedLevelName + ", product " + ProductsManager.CurrentProductId +
        ", language " + Localization.currentLocale);
    Console.WriteLine("Background: uv " + menu.background.appliedUVArea + ", size " + menu.background.backgroundSize +
        " for a camera of aspect " + PPGraphicsCore.current.camera.aspect);

    menu.settingsButton.SimulateTap();
    EngineLoop.Frame();
    Console.WriteLine("Settings tapped: open popups " + Popup.popupsCount + ", on top " + Popup.top);

    var promo = CrossPromoManager.current;
    for (var i = 0; i < 300 && (promo.isLoading || promo.banners.Count == 0 ||
        PlayerPrefs.GetInt("AdManager.InterstitialPeriod") == -2); i++) {
      EngineLoop.Frame();
      Thread.Sleep(10);
    }
    Console.WriteLine("Cross-promotion: " + promo.banners.Count + " banners, " + promo.smallBanners.Count +
        " small, version " + promo.version + "; ads: interstitial period " + AdManager.current.interstitialPeriod);

    var continued = Save.PeekSaveAtSlot(0) != null;
    menu.playButton.SimulateTap();
    EngineLoop.Frame();
    var save = Save.Current;
    Console.WriteLine("Play: " + (continued ? "continued" : "new") + " game in slot " + save.Slot + ", gold " + save.Player.Gold +
        ", " + save.Progress.ToElementary().Object("itemSlots").Count() + " placed items; scene " + Application.loadedLevelName);
    return 0;
  }
}
