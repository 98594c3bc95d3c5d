/*
 * Keeps the ad and promo switches that a remote JSON file can change, and stores them in
 * PlayerPrefs so they outlast a restart. Each getter reads its key once, with defaults of promo
 * on, ads on and period 2, and caches the value in a nullable field. Start begins one download
 * through Refresh. After a good load, LoadData overwrites both the fields and the stored keys.
 * Until then, both Check methods answer true.
 */
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

public class AdManager : GlobalSingletonBehaviour<AdManager> {
  private bool _started;
  /// <summary>
  /// Set only after a response parses; while it is false, Refresh starts another download and the
  /// Check methods do not consult the settings.
  /// </summary>
  private bool _succesfullyLoaded;
  /// <summary>
  /// Null means the value has not been read yet; the getters fill these lazily, and LoadData may
  /// set them first.
  /// </summary>
  private bool? _promo;
  private bool? _ads;
  private int? _interstitials;

  public bool showPromo {
    get {
      if (!_promo.HasValue) {
        _promo = PlayerPrefs.GetInt("AdManager.ShowPromo", 1) != 0;
      }
      return _promo.Value;
    }
  }

  public bool showAds {
    get {
      if (!_ads.HasValue) {
        _ads = PlayerPrefs.GetInt("AdManager.ShowAds", 1) != 0;
      }
      return _ads.Value;
    }
  }

  public int interstitialPeriod {
    get {
      if (!_interstitials.HasValue) {
        _interstitials = PlayerPrefs.GetInt("AdManager.InterstitialPeriod", 2);
      }
      return _interstitials.Value;
    }
  }

  public bool CheckPossibleAd() {
    if (_succesfullyLoaded) {
      return showAds;
    }
    return true;
  }

  /// <summary>
  /// Returns false when the period is negative, and true every time when it is 0 or 1. Otherwise each
  /// call advances a stored counter. Example: with period 2, the offset is 1, so counts 1, 3, 5
  /// show an ad.
  /// </summary>
  public bool CountInterstitial() {
    var period = interstitialPeriod;
    if (period < 0) return false;
    if (period <= 1) return true;

    var count = PlayerPrefs.GetInt("AdManager.ShowCount");
    var show = (count + period / 2) % period == 0;
    // The counter persists across sessions, and CheckPossibleInterstitial reads the same key
    // without advancing it, so it predicts the next CountInterstitial result.
    PlayerPrefs.SetInt("AdManager.ShowCount", count + 1);
    PlayerPrefs.Save();
    return show;
  }

  public bool CheckPossibleInterstitial() {
    if (_succesfullyLoaded) {
      var period = interstitialPeriod;
      if (period < 0) return false;
      if (period <= 1) return true;
      var count = PlayerPrefs.GetInt("AdManager.ShowCount");
      return (count + period / 2) % period == 0;
    }
    return true;
  }

  public void Refresh() {
    // After a successful load this does nothing, so only a failed or unfinished load can be
    // retried.
    if (!_succesfullyLoaded) {
      StartCoroutine(LoadData());
    }
  }

  void Start() {
    if (_started) return;
    _started = true;
    Refresh();
  }

  private IEnumerator LoadData() {
    var url = "http://promo.example/promo/admob.json";
    // A random query value makes each request URL distinct, so a cached copy is not returned.
    url += "?" + Random.Range(0, int.MaxValue).ToString();
    JObject json;
    using (var download = new WWW(url)) {
      yield return download;
      // A network error, unreadable JSON, or a top-level value that is not an object (the cast
      // throws) ends the coroutine, leaving every setting and the loaded flag unchanged.
      if (!string.IsNullOrEmpty(download.error)) yield break;
      try {
        using (var stream = new MemoryStream(download.bytes, false)) {
          using (var reader = new StreamReader(stream, true)) {
            json = (JObject)JValue.ReadJson(new JsonReader(reader));
          }
        }
      } catch {
        yield break;
      }
    }

    JValue value;
    // Only keys present in the response replace the cached and stored values; absent keys keep
    // their earlier setting.
    if (json.TryGetValue("promo", out value)) {
      _promo = value.Bool();
      PlayerPrefs.SetInt("AdManager.ShowPromo", _promo.Value ? 1 : 0);
    }
    if (json.TryGetValue("ads", out value)) {
      _ads = value.Bool();
      PlayerPrefs.SetInt("AdManager.ShowAds", _ads.Value ? 1 : 0);
    }
    if (json.TryGetValue("interstitials", out value)) {
      _interstitials = value.Int();
      PlayerPrefs.SetInt("AdManager.InterstitialPeriod", _interstitials.Value);
    }

    PlayerPrefs.Save();

    _succesfullyLoaded = true;
  }
}
