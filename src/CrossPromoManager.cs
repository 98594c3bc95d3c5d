/*
 * Downloads a cross-promotion manifest and decides whether to show its banners. Configure sets the
 * manifest URL; the download starts in Start, or at once if Start has already run. ReadManifest
 * compares the manifest version with the last version shown and rebuilds both banner lists. Show
 * records the current version as seen and clears the flags.
 */
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class CrossPromoManager : GlobalSingletonBehaviour<CrossPromoManager>{
  public const string PrevVersionKey = "PrevVersion";
  public const string HasLaunchedBeforeKey = "HasLaunchedBefore";

  public int version { get; private set; }
  public bool shouldShow { get; private set; }
  public bool hasNewBanners { get; private set; }
  public List<CrossPromoBanner> banners { get; private set; }
  public List<CrossPromoBanner> smallBanners { get; private set; }
  public bool isLoading { get; private set; }
  public bool isConfigured { get { return !string.IsNullOrEmpty(_manifestUrl); } }

  private bool _started;
  private string _manifestUrl;
  private bool _succesfullyLoaded;

  protected override void DoAwake() {
    banners = new List<CrossPromoBanner>();
    smallBanners = new List<CrossPromoBanner>();
  }

  public void Configure(string manifestUrl) {
    // An empty URL, or the URL already set, is ignored, so calling this repeatedly does not
    // restart the download.
    if (string.IsNullOrEmpty(manifestUrl) ||
        _manifestUrl == manifestUrl) {
      return;
    }
    _manifestUrl = manifestUrl;
    if (_started &&
        _manifestUrl != null) {
        StartCoroutine(LoadManifest());
    }
  }

  public void Show() {
    if (!_succesfullyLoaded) return;

    // Storing the shown version makes hasNewBanners false on later loads until the manifest
    // version rises.
    PlayerPrefs.SetInt(PrevVersionKey, version);
    PlayerPrefs.Save();

    hasNewBanners = false;
    shouldShow = false;
  }

  void Start() {
    if (!_started) {
      _started = true;
      if (!string.IsNullOrEmpty(_manifestUrl)) {
        StartCoroutine(LoadManifest());
      }
    }
  }

  private IEnumerator LoadManifest() {
    isLoading = true;
    // Appends a random value with "?" or "&", depending on whether the URL already has a query, so
    // each request is distinct and a cached copy is not returned.
    var url = _manifestUrl +
        ((_manifestUrl.IndexOf('?') < 0) ? "?" : "&") +
        Random.Range(0, int.MaxValue).ToString();
    using (var www = new WWW(url)) {
      // Both branches do the same work; the second waits for the request to finish first.
      if (www.isDone) {
        if (www.error != null) {
          isLoading = false;
          yield break;
        }
        isLoading = false;
        ReadManifest(www);
      } else {
        yield return www;

        if (www.error != null) {
          isLoading = false;
          yield break;
        }
        isLoading = false;

        ReadManifest(www);
      }
    }
  }

  private void ReadManifest(WWW www) {
    JValue json;
    try {
      using (var stream = new MemoryStream(www.bytes, false)) {
        using (var reader = new StreamReader(stream, true)) {
          json = JValue.ReadJson(new JsonReader(reader));
        }
      }
    } catch {
      shouldShow = false;
      return;
    }

    version = json.Int("version");
    var forced = json.Bool("force");
    var prev = PlayerPrefs.GetInt(PrevVersionKey, 0);
    // With 3 stored and version 4, hasNewBanners is true.
    hasNewBanners = version > prev;

    var firstLaunch = PlayerPrefs.GetInt(HasLaunchedBeforeKey, 0) == 0;
    // The first launch only records that it happened and never shows; later launches show only
    // when the banners are new and force is set.
    if (firstLaunch) {
      PlayerPrefs.SetInt(HasLaunchedBeforeKey, 1);
      PlayerPrefs.Save();
      shouldShow = false;
    } else {
      shouldShow = hasNewBanners && forced;
    }

    banners.Clear();
    JArray entries = json.Array("banners");
    if (entries != null) {
      if (banners.Capacity < entries.Count) {
        banners.Capacity = entries.Count;
      }

      for (var i = 0; i < entries.Count; ++i) {
        var banner = entries[i].Object();
        // Entries that are not JSON objects are skipped, so the list can be shorter than the
        // array.
        if (banner == null) continue;

        banners.Add(new CrossPromoBanner(banner));
      }
    }

    smallBanners.Clear();
    entries = json.Array("bannersSmall");
    if (entries != null) {
      if (smallBanners.Capacity < entries.Count) {
        smallBanners.Capacity = entries.Count;
      }

      for (var i = 0; i < entries.Count; ++i) {
        var banner = entries[i].Object();
        if (banner == null) continue;

        smallBanners.Add(new CrossPromoBanner(banner));
      }
    }

    _succesfullyLoaded = true;
  }
}
