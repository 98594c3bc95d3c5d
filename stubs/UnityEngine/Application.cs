// Stand-in for the Unity engine: application, screen, device, PlayerPrefs and WWW downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
  public enum RuntimePlatform {
    WindowsPlayer,
    IPhonePlayer
  }

  public enum SystemLanguage {
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
    Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
    Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
    Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
  }

  public static class Application {
    public static int loadedLevel { get; internal set; }

    public static string loadedLevelName { get; internal set; } = "";

    /// <summary>
    /// Settable here so the host can choose the platform; Unity's Application.platform is
    /// read-only.
    /// </summary>
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

    // The load happens at the end of the frame (see EngineLoop).
    public static void LoadLevel(string name) { EngineLoop.RequestLoad(EngineLoop.SceneIndex(name), name); }

    public static void LoadLevel(int index) { EngineLoop.RequestLoad(index, null); }

    internal static void ResetState() {
      loadedLevel = 0;
      loadedLevelName = "";
      platform = RuntimePlatform.WindowsPlayer;
      SystemInfo.deviceModel = "PC";
      Screen.currentResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 };
      Screen.fullScreen = false;
    }
  }

  public static class SystemInfo {
    /// <summary>
    /// Settable here, unlike Unity's read-only SystemInfo.deviceModel.
    /// </summary>
    public static string deviceModel { get; set; } = "PC";
  }

  public struct Resolution {
    public int width;
    public int height;
    public int refreshRate;
  }

  public static class Screen {
    public static Resolution currentResolution { get; set; } = new Resolution { width = 1280, height = 720, refreshRate = 60 };

    public static bool fullScreen { get; set; }

    /// <summary>
    /// Takes effect at once and overwrites currentResolution. Unity makes the switch when the
    /// current frame ends, and in windowed mode its currentResolution keeps reporting the desktop's
    /// resolution.
    /// </summary>
    public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
      currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
      fullScreen = fullscreen;
    }
  }

  // Kept in memory; Save writes a JSON object to $UNITY_PLAYERPREFS (default playerprefs.json in the
  // working folder), which is read at first use.
  public static class PlayerPrefs {
    static Dictionary<string, object> _values;

    static string path {
      get {
        var p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
        return Path.GetFullPath(string.IsNullOrEmpty(p) ? "playerprefs.json" : p);
      }
    }

    static Dictionary<string, object> values {
      get {
        if (_values == null) {
          _values = new Dictionary<string, object>();
          if (File.Exists(path)) {
            using (var doc = JsonDocument.Parse(File.ReadAllText(path))) {
              foreach (var p in doc.RootElement.EnumerateObject()) {
                _values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
              }
            }
          }
        }
        return _values;
      }
    }

    public static int GetInt(string key) { return GetInt(key, 0); }

    public static int GetInt(string key, int defaultValue) {
      return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    }

    public static void SetInt(string key, int value) { values[key] = value; }

    public static string GetString(string key, string defaultValue) {
      return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public static void SetString(string key, string value) { values[key] = value ?? ""; }

    public static void Save() {
      var file = path;
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      using (var stream = File.Create(file))
      using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
        writer.WriteStartObject();
        foreach (var pair in values) {
          if (pair.Value is int i) writer.WriteNumber(pair.Key, i); else writer.WriteString(pair.Key, (string)pair.Value);
        }
        writer.WriteEndObject();
      }
    }

    /// <summary>
    /// Not part of Unity. With reload true, the next read loads the file again; with it false, the
    /// values start empty and the file is not read.
    /// </summary>
    internal static void ResetState(bool reload) { _values = reload ? null : new Dictionary<string, object>(); }
  }

  // An HTTP GET on a worker task, through $http_proxy when it is set; yield it to wait for the end.
  public sealed class WWW : IDisposable {
    readonly CancellationTokenSource _cancel = new CancellationTokenSource();
    volatile bool _done;
    string _error;
    byte[] _bytes = new byte[0];

    public WWW(string url) {
      var proxy = Environment.GetEnvironmentVariable("http_proxy");
      Task.Run(() => Fetch(url, proxy));
    }

    public bool isDone { get { return _done; } }

    // Null until done, and null on success.
    public string error { get { return _done ? _error : null; } }

    public byte[] bytes { get { return _bytes; } }

    public void Dispose() { _cancel.Cancel(); }

    async Task Fetch(string url, string proxy) {
      try {
        var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
        if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
        using (var client = new HttpClient(handler)) {
          using (var response = await client.GetAsync(url, _cancel.Token)) {
            _bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
            if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
          }
        }
      } catch (Exception e) {
        _error = e.Message;
      }
      _done = true;
    }
  }
}
