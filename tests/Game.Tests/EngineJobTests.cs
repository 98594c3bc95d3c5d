/*
 * Runs the engine-level components through the frame loop: ad settings, cross promotion,
 * resolution change, version label, disabler, background scroll, color pulse and particle cleanup.
 * Serve writes the given files to a fresh temporary folder, starts a PromoServer on it and sets
 * http_proxy so that downloads reach that server whatever host a URL names. Wait steps frames with
 * real sleeps until a condition holds. xUnit calls Dispose after each test; it stops the server,
 * deletes the folder and clears the proxy variable.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// E1-E8: the engine-level behaviours in src/*.cs, run through the engine stand-in's frame loop.
public class EngineJobTests : IDisposable {
  /// <summary>
  /// Set only by Serve, so tests that never serve leave these null and Dispose skips them.
  /// </summary>
  private PromoServer _server;
  private string _www;

  public EngineJobTests() {
    EngineLoop.Reset();
  }

  public void Dispose() {
    if (_server != null) _server.Stop();
    if (_www != null) Directory.Delete(_www, true);
    Environment.SetEnvironmentVariable("http_proxy", null);
  }

  // Serves the given files from a fresh folder and points the WWW stand-in at the server.
  private void Serve(params string[] pathsAndContents) {
    // Arguments come in path and content pairs; subfolders in a path are created first.
    _www = Directory.CreateTempSubdirectory("promo").FullName;
    for (var i = 0; i < pathsAndContents.Length; i += 2) {
      var file = Path.Combine(_www, pathsAndContents[i]);
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      File.WriteAllText(file, pathsAndContents[i + 1]);
    }
    _server = new PromoServer();
    _server.Start(_www);
    // With the proxy pointing at the local port, the configured promotion URLs are answered from
    // this folder.
    Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _server.port);
  }

  // Runs frames until the condition holds, giving the downloads real time to finish.
  private static bool Wait(Func<bool> cond) {
    // Up to 500 frames, 10 ms apart (about five seconds), then one last check.
    for (var i = 0; i < 500; ++i) {
      if (cond()) return true;
      EngineLoop.Frame();
      Thread.Sleep(10);
    }
    return cond();
  }

  [Fact]
  public void E1_AdSettingsFromPromoFile() {
    Serve("promo/admob.json", "{\"promo\": false, \"ads\": false, \"interstitials\": 3}");
    var ads = AdManager.current;
    // Ads are allowed until the download turns them off.
    Assert.True(ads.CheckPossibleAd());
    Assert.True(Wait(() => !ads.CheckPossibleAd()));
    Assert.Equal(3, PlayerPrefs.GetInt("AdManager.InterstitialPeriod"));
    Assert.Equal(0, PlayerPrefs.GetInt("AdManager.ShowPromo", 1));
    // Period 3: the counter shows on counts 2, 5, ...; the check leaves the counter alone.
    Assert.False(ads.CheckPossibleInterstitial());
    Assert.False(ads.CountInterstitial());
    Assert.False(ads.CountInterstitial());
    Assert.True(ads.CheckPossibleInterstitial());
    Assert.True(ads.CountInterstitial());
    Assert.Equal(3, PlayerPrefs.GetInt("AdManager.ShowCount"));
  }

  [Fact]
  public void E1_ServedPeriodZeroShowsEveryInterstitial() {
    Serve("promo/admob.json", "{\"promo\": true, \"ads\": true, \"interstitials\": 0}");
    var ads = AdManager.current;
    // The default of 2 means the wait succeeds only once a period of 0 has actually been stored.
    Assert.True(Wait(() => PlayerPrefs.GetInt("AdManager.InterstitialPeriod", 2) == 0));
    Assert.True(ads.CheckPossibleInterstitial());
    Assert.True(ads.CountInterstitial());
  }

  [Theory]
  [InlineData(null)]
  [InlineData("{not json")]
  public void E1_FailedDownloadKeepsStoredSettings(string content) {
    // A null content serves no file at all; otherwise the file is malformed JSON.
    if (content == null) Serve(); else Serve("promo/admob.json", content);
    // A stored sentinel period of -1 shows whether the failed download overwrote the settings.
    PlayerPrefs.SetInt("AdManager.InterstitialPeriod", -1);
    var ads = AdManager.current;
    // About half a second of frames gives the download time to fail.
    for (var i = 0; i < 50; ++i) { EngineLoop.Frame(); Thread.Sleep(10); }
    // The sentinel survives, ads stay allowed, and with a period of -1 no interstitial is shown.
    Assert.Equal(-1, ads.interstitialPeriod);
    Assert.True(ads.CheckPossibleAd());
    Assert.False(ads.CountInterstitial());
  }

  /// <summary>
  /// Version 2, forced, with one full banner that has retina and HD fields, a stray number in the
  /// banner array that the test expects to be skipped, and one small banner.
  /// </summary>
  private const string Manifest = "{\"version\": 2, \"force\": true, \"banners\": [" +
      "{\"id\": \"a\", \"image\": \"a.png\", \"imageRetina\": \"a@2x.png\", \"appId\": \"1\", \"appIdHD\": \"2\"," +
      " \"urls\": [\"u1\"], \"urlsHD\": [\"h1\", \"h2\"]}, 5]," +
      " \"bannersSmall\": [{\"id\": \"s\", \"image\": \"s.png\"}]}";

  /// <summary>
  /// Configures the manager and waits until at least one banner has loaded and loading has
  /// finished.
  /// </summary>
  private static CrossPromoManager Launch() {
    var promo = CrossPromoManager.current;
    promo.Configure("http://promo.example/promo/crosspromo.json");
    Assert.True(Wait(() => promo.banners.Count > 0 && !promo.isLoading));
    return promo;
  }

  [Fact]
  public void E2_CrossPromotionFirstAndLaterLaunch() {
    Serve("promo/crosspromo.json", Manifest);
    // A retina iPad on the iPhone platform selects the @2x image, the HD URLs and the HD app id.
    PPGraphicsCore.current.isRetina = true;
    Application.platform = RuntimePlatform.IPhonePlayer;
    SystemInfo.deviceModel = "iPad4,1";

    var promo = Launch();
    // On the first launch the banners count as new but are not shown yet.
    Assert.True(promo.hasNewBanners);
    Assert.False(promo.shouldShow);
    var banner = Assert.Single(promo.banners);
    Assert.Equal("a@2x.png", banner.image);
    Assert.Equal(new[] { "h1", "h2" }, banner.urls);
    Assert.Equal("2", banner.appId);
    Assert.Equal("s", Assert.Single(promo.smallBanners).id);

    // A later launch of the same, never shown, forced manifest shows it.
    Object.DestroyImmediate(promo.gameObject);
    promo = Launch();
    Assert.True(promo.shouldShow);
    promo.Show();
    // Show records version 2 as seen, so the banners are no longer new.
    Assert.Equal(2, PlayerPrefs.GetInt(CrossPromoManager.PrevVersionKey));
    Assert.False(promo.hasNewBanners);
  }

  [Fact]
  public void E2_BannerMaterialIsCachedUntilFreed() {
    var banner = new CrossPromoBanner(LitJson.JValue.Parse("{\"id\": \"x\", \"image\": \"x.png\", \"urls\": [\"u\"]}").Object());
    Assert.Equal(new[] { "u" }, banner.urls);
    // The material is reference-counted: two acquires return the same object, and only the second
    // release frees it.
    var material = banner.AcquireMaterial(null);
    Assert.Same(material, banner.AcquireMaterial(null));
    material.Release();
    Assert.True(banner.hasMaterial);
    material.Release();
    Assert.False(banner.hasMaterial);
    // A banner with no image yields no material.
    Assert.Null(new CrossPromoBanner(LitJson.JValue.Parse("{\"id\": \"y\"}").Object()).AcquireMaterial(null));
  }

  [Fact]
  public void E3_ResolutionChangeAndRevert() {
    EngineLoop.RegisterScene("menu", () => { });
    EngineLoop.RegisterScene("change_resolution", () => new GameObject("screen").AddComponent<ChangeResolutionScreen>());
    // The game starts at 800 by 600, windowed, on the menu scene.
    Screen.SetResolution(800, 600, false, 60);
    Application.LoadLevel("menu");
    EngineLoop.Frame();

    // Changing the resolution passes through the change_resolution scene and returns to the menu
    // within ten frames, with the new mode applied and a confirmation pending.
    ChangeResolutionScreen.ChangeResolution(1024, 768, true);
    EngineLoop.Frame();
    Assert.Equal("change_resolution", Application.loadedLevelName);
    Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "menu", 10));
    Assert.Equal(1024, Screen.currentResolution.width);
    Assert.True(Screen.fullScreen);
    Assert.True(ChangeResolutionScreen.shouldConfirm);

    // Reverting restores 800 wide and clears the pending confirmation.
    ChangeResolutionScreen.Revert();
    EngineLoop.Run(4);
    Assert.Equal("menu", Application.loadedLevelName);
    Assert.Equal(800, Screen.currentResolution.width);
    Assert.False(ChangeResolutionScreen.shouldConfirm);
  }

  [Fact]
  public void E4_VersionLabel() {
    var text = new GameObject("version").AddComponent<PPTextMesh>();
    text.gameObject.AddComponent<BundleVersion>().textMesh = text;
    EngineLoop.Frame();
    // Without a version override the label shows the default version; with one, a new
    // BundleVersion shows the override.
    Assert.Equal("1.0.1.6", text.text);

    RalteNex.PlatformUtilities.version = "2.3";
    text.gameObject.AddComponent<BundleVersion>().textMesh = text;
    EngineLoop.Frame();
    Assert.Equal("2.3", text.text);
    // The static override is cleared so later tests see the default.
    RalteNex.PlatformUtilities.version = null;
  }

  [Fact]
  public void E5_DisablerTogglesOnTap() {
    var target = new GameObject("target");
    var button = new GameObject("button").AddComponent<PPButton>();
    var disabler = button.gameObject.AddComponent<Disabler>();
    disabler.disables = new[] { target };
    // Starting disabled hides the target on the first frame, and each tap then toggles it.
    disabler.disabled = true;
    EngineLoop.Frame();
    Assert.False(target.activeSelf);
    button.Tap(button);
    Assert.True(target.activeSelf);
    button.Tap(button);
    Assert.False(target.activeSelf);
  }

  [Fact]
  public void E6_BackgroundScrollWraps() {
    var background = new GameObject("bg").AddComponent<PPBackgroundArea>();
    var scroll = background.gameObject.AddComponent<BackgroundUVScroll>();
    scroll.background = background;
    scroll.speed = new Vector2(15, 0.3f);
    EngineLoop.Run(3);
    // 3 frames of 1/30 s: x moves 1.5 and wraps to 0.5, y moves 0.03.
    Assert.Equal(0.5f, background.uvArea.x, 3);
    Assert.Equal(0.03f, background.uvArea.y, 3);
  }

  [Fact]
  public void E7_ColorPulseFollowsEasing() {
    var sprite = new GameObject("s").AddComponent<PPSprite>();
    var pulse = sprite.gameObject.AddComponent<ColorPulse>();
    pulse.sprite = sprite;
    pulse.startValue = Color.black;
    pulse.stopValue = Color.white;
    pulse.period = 1;
    pulse.easing = EasingType.Linear;
    // 0.3 s rises to 0.3; 1.3 s is on the way back, at 0.7.
    EngineLoop.Run(9);
    Assert.Equal(0.3f, sprite.color.r, 2);
    EngineLoop.Run(30);
    Assert.Equal(0.7f, sprite.color.g, 2);
  }

  [Fact]
  public void E8_ParticlesDestroyTheirObject() {
    var go = new GameObject("fx");
    var particles = go.AddComponent<ParticleSystem>();
    particles.duration = 0.2f;
    particles.Play();
    go.AddComponent<DestroyParticles>();
    // Three frames (0.1 s) are shorter than the 0.2 s duration, so the object remains; after eight
    // frames it is gone.
    EngineLoop.Run(3);
    Assert.True(go);
    EngineLoop.Run(5);
    Assert.False(go);
  }
}
