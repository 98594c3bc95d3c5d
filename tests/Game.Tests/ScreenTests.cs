/*
 * Builds each screen's scene in code, loads it through the engine loop and checks what it leaves
 * behind: the loaded scene, music, material reference counts, background crops, popups, ad
 * counters and the locale. Each test starts with the engine loop and localization reset, the
 * book-ad flag and interstitial counter cleared, and a local promo server whose port is put into
 * http_proxy, so the menu's downloads are answered locally; Dispose undoes the proxy and
 * localization. Scenes come from ScreenScenes' helpers, which set a component's fields before it
 * wakes. Wait pumps frames with real sleeps for those downloads, while the other tests count
 * frames exactly.
 */
using System;
using System.Threading;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static ScreenScenes;

// S1-S3 and G6: the comics, the main menu and its logo, the start's loading screen and the book
// loaders, each built as its scene and run through the engine stand-in's frames.
public class ScreenTests : IDisposable {
  /// <summary>
  /// xUnit makes a new instance for each test, so each test gets its own server.
  /// </summary>
  private readonly PromoServer _server = new PromoServer();

  public ScreenTests() {
    EngineLoop.Reset();
    ResetLocalization();
    MainMenuBookAd.show = false;
    AdNetwork.interstitialRequests = 0;
    // The proxy is set only after Start, since it needs the port the started server reports.
    _server.Start(PromoServer.defaultWwwRoot);
    Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _server.port);
  }

  /// <summary>
  /// Clearing the proxy and localization here keeps the next test from inheriting them.
  /// </summary>
  public void Dispose() {
    _server.Dispose();
    Environment.SetEnvironmentVariable("http_proxy", null);
    ResetLocalization();
  }

  // Runs frames until the condition holds, giving the downloads real time to finish.
  private static bool Wait(Func<bool> cond) {
    // At most 500 frames with 10 ms sleeps, about five seconds of real time.
    for (var i = 0; i < 500 && !cond(); ++i) {
      EngineLoop.Frame();
      Thread.Sleep(10);
    }
    // The condition is checked once more, so one that turns true on the last frame still passes.
    return cond();
  }

  private static void AssertRect(float x, float y, float width, float height, Rect r) {
    // Compared within 1e-4 because crops such as 1/6 come out of float division.
    Assert.Equal(new[] { x, y, width, height }, new[] { r.x, r.y, r.width, r.height }, (a, b) => Math.Abs(a - b) < 1e-4f);
  }

  [Fact]
  public void S1_ComicsShowFramesAndCaptionsThenLoadTheirScenes() {
    EngineLoop.RegisterScene("b3_mission_h0_1", () => { });
    EngineLoop.RegisterScene("mainmenu", () => { });
    var sound = PPSoundManager.current;
    var frames = new[] { Frame("start1"), Frame("start2"), Frame("start3"), Frame("start4") };
    var seen = Play("b3_comics_start", () => Add<ComicsScreen1>("Comics", c => {
      c.frame1 = frames[0];
      c.frame2 = frames[1];
      c.frame3 = frames[2];
      c.frame4 = frames[3];
      c.startMission = "b3_mission_h0_1";
    }));
    // The start comic gives each of its four frames its own caption, in order.
    Assert.Equal(new[] { "start1: Comics3.Start.1", "start2: Comics3.Start.2", "start3: Comics3.Start.3", "start4: Comics3.Start.4" }, seen);
    Assert.Equal("b3_mission_h0_1", Application.loadedLevelName);
    // The comic starts the theme once; after the mission loads nothing is playing.
    Assert.Equal(new[] { "music_book3_theme" }, sound.music);
    Assert.Null(sound.currentMusic);
    // Every frame's material was given back, and the loader covers the mission's load.
    Assert.All(frames, f => Assert.Equal(1, f.AcquireMaterial().referenceCount));
    Assert.True(Loader.current);

    seen = Play("b3_comics_start_explode", () => Add<ComicsScreen1Explode>("Comics", c => {
      c.frame1 = Frame("explode");
      c.startMission = "b3_mission_h1";
    }));
    Assert.Equal(new[] { "explode: Comics3.StartExplode.1" }, seen);
    Assert.Equal("b3_mission_h1", Application.loadedLevelName);
    // The explode comic adds no second music entry.
    Assert.Single(sound.music);

    seen = Play("comics_end", () => Add<ComicsScreen2>("Comics", c => {
      c.frame1 = Frame("end1");
      c.frame2 = Frame("end2");
    }));
    // The end comic has four captions over two frames, the last three on end2.
    Assert.Equal(new[] { "end1: Comics3.End.1", "end2: Comics3.End.2", "end2: Comics3.End.3", "end2: Comics3.End.4" }, seen);
    Assert.Equal("mainmenu", Application.loadedLevelName);
    Assert.Equal(2, sound.music.Count);
    // Finishing the end comic sets the flag the book-ad test below relies on.
    Assert.True(MainMenuBookAd.show);
  }

  [Fact]
  public void S1_BookAdShowsOnTheNextMainMenuWhenThePeriodAllows() {
    EngineLoop.RegisterScene("mainmenu", () => MainMenu());
    Application.LoadLevel("mainmenu");
    // The menu counts nothing until the served period of 3 is stored.
    Assert.True(Wait(() => PlayerPrefs.GetInt("AdManager.InterstitialPeriod") == 3));
    // The served period 3: the first two counted menus show nothing, the third shows the ad, and a
    // menu without the flag neither shows nor counts.
    var requests = new int[4];
    for (var i = 0; i < 4; i++) {
      MainMenuBookAd.show = i < 3;
      Application.LoadLevel("mainmenu");
      EngineLoop.Run(2);
      // Every menu load clears the flag, whether it showed the ad or not.
      Assert.False(MainMenuBookAd.show);
      requests[i] = AdNetwork.interstitialRequests;
    }
    Assert.Equal(new[] { 0, 0, 1, 1 }, requests);
    // Only the three flagged menus were counted.
    Assert.Equal(3, PlayerPrefs.GetInt("AdManager.ShowCount"));
  }

  [Fact]
  public void S2_MainMenuFitsAWideScreenStartsThePromoAndOpensSettings() {
    // A 2:1 screen: camera 20 x 10 units; the 1.5:1 background keeps 1.5 / 2 = 0.75 of its height,
    // centred at (1 - 0.75) / 2 = 0.125.
    Screen.currentResolution = new Resolution { width = 2048, height = 1024 };
    Braveland.Book3.MainMenuScreen menu = null;
    EngineLoop.RegisterScene("mainmenu", () => menu = MainMenu());
    // Loading through Loader shows the loader, which the menu has removed two frames later.
    Loader.LoadLevel("mainmenu");
    EngineLoop.Run(2);
    Assert.False(Loader.current);
    Assert.Equal(2, ProductsManager.CurrentProductId);
    // Camera 20 x 10 units on a 1.5 background: the texture is cropped to 0.75 of its height.
    AssertRect(0f, 0.125f, 1f, 0.75f, menu.background.appliedUVArea);
    Assert.Equal(new Vector2(20f, 10f), menu.background.backgroundSize);
    // Items are scaled so the background's 1536 pixel width spans the 20 unit camera.
    Assert.Equal(20f / 1536f, menu.backgroundItems.localScale.x, 5);

    // Two banners and the period come from the local promo server.
    Assert.True(Wait(() => CrossPromoManager.current.banners.Count == 2));
    Assert.True(Wait(() => PlayerPrefs.GetInt("AdManager.InterstitialPeriod") == 3));

    Assert.True(menu.settingsButton.SimulateTap());
    EngineLoop.Frame();
    var popup = Assert.IsType<MainMenuSettingsPopup>(Popup.top);
    Assert.Equal(10f, popup.transform.position.z);
    Assert.True(popup.closeButton.SimulateTap());
    EngineLoop.Frame();
    Assert.Equal(0, Popup.popupsCount);
  }

  [Fact]
  public void S2_MainMenuCropsANarrowScreenSideways() {
    // A square screen: camera 10 x 10; the background keeps 1 / 1.5 = 2/3 of its width, from 1/6.
    Screen.currentResolution = new Resolution { width = 1000, height = 1000 };
    Braveland.Book3.MainMenuScreen menu = null;
    EngineLoop.RegisterScene("mainmenu", () => menu = MainMenu());
    Application.LoadLevel("mainmenu");
    EngineLoop.Run(2);
    AssertRect(1f / 6f, 0f, 2f / 3f, 1f, menu.background.appliedUVArea);
    Assert.Equal(new Vector2(10f, 10f), menu.background.backgroundSize);
    // Here the height governs, so 1024 pixels span 10 units.
    Assert.Equal(10f / 1024f, menu.backgroundItems.localScale.x, 5);
  }

  [Fact]
  public void S2_PlayStartsANewGameInSlotZeroThenContinuesIt() {
    Braveland.Book3.MainMenuScreen menu = null;
    EngineLoop.RegisterScene("mainmenu", () => menu = MainMenu());
    EngineLoop.RegisterScene(WorldMap.sceneName, () => new GameObject("Loader").AddComponent<WorldMapLoader>());
    Application.LoadLevel("mainmenu");
    EngineLoop.Run(2);
    // With no save, Play starts a new game and the start comic.
    Assert.True(menu.playButton.SimulateTap());
    EngineLoop.Frame();
    Assert.Equal("b3_comics_start", Application.loadedLevelName);
    var started = Save.Current;
    // The new game was already stored in slot 0.
    Assert.Equal(started.Player.Gold, Save.PeekSaveAtSlot(0).Player.Gold);

    // With heroMap stored, Play continues instead, going through the map loader to
    // worldmap_belberen.
    started.WorldMap.data["heroMap"] = "belberen";
    started.Store();
    Application.LoadLevel("mainmenu");
    EngineLoop.Run(2);
    menu.playButton.SimulateTap();
    EngineLoop.Run(2);
    Assert.Equal("worldmap_belberen", Application.loadedLevelName);
    // A different save object: the game was loaded again, not kept.
    Assert.NotSame(started, Save.Current);
  }

  [Fact]
  public void S2_LogoBakesItsScaleIntoTheClothMeshAndReleasesItsMaterial() {
    // Scale (2, 3, 1) baked in: (1, 1, 1) becomes (2, 3, 1) and (-1, 2, 0) becomes (-2, 6, 0).
    var mesh = new Mesh { vertices = new[] { new Vector3(1, 1, 1), new Vector3(-1, 2, 0) } };
    var texture = Frame("logo");
    var container = new GameObject("Container").transform;
    var cloth = new GameObject("Cloth").AddComponent<SkinnedMeshRenderer>();
    cloth.transform.parent = container;
    cloth.transform.localPosition = new Vector3(1, 1, 0);
    cloth.sharedMesh = mesh;
    var logo = Add<Braveland.Book3.MainMenuLogo>("Logo", l => {
      container.parent = l.transform;
      l.transform.localScale = new Vector3(2, 3, 1);
      l.clothContainer = container;
      l.clothRenderer = cloth;
      l.clothMesh = mesh;
      l.textureBundle = texture;
    });
    EngineLoop.Frame();
    var baked = cloth.sharedMesh;
    Assert.NotSame(mesh, baked);
    Assert.Equal(new[] { new Vector3(2, 3, 1), new Vector3(-2, 6, 0) }, baked.vertices);
    Assert.Equal(new Vector3(1, 1, 1), mesh.vertices[0]);
    // The cloth's position (1, 1, 0) is scaled the same way, and the container loses its scale so
    // nothing scales twice.
    Assert.Equal(new Vector3(2, 3, 0), cloth.transform.localPosition);
    Assert.Equal(Vector3.one, container.localScale);
    Assert.NotNull(cloth.sharedMaterial);

    // Disabled, the logo removes mesh and material from the cloth and gives the material back.
    logo.gameObject.SetActive(false);
    Assert.Null(cloth.sharedMesh);
    Assert.Null(cloth.sharedMaterial);
    Assert.Equal(1, texture.AcquireMaterial().referenceCount);
    // Enabled again, the logo shows the baked cloth; destroyed, it frees the baked mesh.
    logo.gameObject.SetActive(true);
    Assert.Same(baked, cloth.sharedMesh);
    Assert.NotNull(cloth.sharedMaterial);
    UnityEngine.Object.Destroy(logo.gameObject);
    EngineLoop.Frame();
    // A destroyed Unity object compares false.
    Assert.False(baked);
  }

  [Fact]
  public void S3_LoaderMainFitsItsBackgroundWhenTheCameraSizeChanges() {
    // Aspect 2 against a 1.5:1 background crops its height as on the wide menu.
    var camera = new GameObject("Camera").AddComponent<Camera>();
    camera.aspect = 2f;
    var background = new GameObject("Background").AddComponent<PPBackgroundArea>();
    background.size = new Vector2(1500, 1000);
    Add<Braveland.Book3.LoaderMain>("Loader", l => {
      l.camera = camera;
      l.background = background;
    });
    EngineLoop.Frame();
    AssertRect(0f, 0.125f, 1f, 0.75f, background.appliedUVArea);
    Assert.Equal(new Vector2(22f, 12f), background.backgroundSize);

    // No call is made: the next frame notices the camera change and fits again, now cropping the
    // width as on the square menu.
    camera.aspect = 1f;
    camera.orthographicSize = 10f;
    EngineLoop.Frame();
    AssertRect(1f / 6f, 0f, 2f / 3f, 1f, background.appliedUVArea);
    Assert.Equal(new Vector2(22f, 22f), background.backgroundSize);
  }

  [Fact]
  public void G6_LoaderBookScreenKeepsTheAllowedLanguagesRepairsAndOpensTheMenu() {
    // The save holds Pirate.Shot under product 2; product 0 is then set to see the loader switch
    // back.
    ProductsManager.CurrentProductId = 2;
    Save.NewGame(0).Player.AddSpell("Pirate.Shot");
    Save.Current.Store();
    Achievements.Load();
    AchievementManager.reports.Clear();
    ProductsManager.CurrentProductId = 0;
    EngineLoop.RegisterScene("loader", () => Add<Braveland.Book3.LoaderBookScreen>("Loader",
        l => l.allowedLanguages = new[] { SystemLanguage.Russian, SystemLanguage.German }));
    EngineLoop.RegisterScene("mainmenu", () => MainMenu());
    Application.LoadLevel("loader");
    // The loader reaches the menu within five frames.
    Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mainmenu", 5));
    Assert.Equal(2, ProductsManager.CurrentProductId);
    // Russian is the first allowed language; a later switch to English is refused.
    Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
    Localization.currentLocale = SystemLanguage.English;
    Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
    Assert.Equal("Вы нашли 5 золота!", string.Format(Localization.GetMessage("PirateRandom.DefaultEvent.Gold"), 5));
    // Repairing the save reports the trick_1 achievement and sets the repair flag.
    Assert.Contains(("trick_1", 1f), AchievementManager.reports);
    Assert.Equal(1, PlayerPrefs.GetInt("RepairSpellAchievements"));
    Assert.True(Loader.current);
    // The loader lasts one more frame after the menu loads.
    EngineLoop.Frame();
    Assert.False(Loader.current);
  }

  [Fact]
  public void G6_LoaderPreviewScreenKeepsRussianThenLoadsTheMainMenu() {
    // Product 0 again, to see the preview screen set it to 2.
    ProductsManager.CurrentProductId = 0;
    EngineLoop.RegisterScene("preview", () => new GameObject("Preview").AddComponent<LoaderPreviewScreen>());
    EngineLoop.RegisterScene("mainmenu", () => { });
    Application.LoadLevel("preview");
    Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mainmenu", 5));
    Assert.Equal(2, ProductsManager.CurrentProductId);
    // As in the book loader, English is refused and Russian stays.
    Localization.currentLocale = SystemLanguage.English;
    Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
    Assert.Equal("Вы нашли: Компас!", string.Format(Localization.GetMessage("PirateRandom.DefaultEvent.Item"), "Компас"));
    Assert.True(Loader.current);
  }
}
