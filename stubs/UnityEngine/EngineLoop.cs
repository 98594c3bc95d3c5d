// Stand-in for the Unity engine: the frame loop that plays the engine's part (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public static class EngineLoop {
    /// <summary>
    /// Every frame advances time by exactly this step, so Time.deltaTime is always 1/30 s and
    /// Time.time counts frames times 1/30, unlike Unity, where both follow the real time each frame
    /// takes.
    /// </summary>
    internal const float DeltaTime = 1f / 30f;
    internal static readonly List<GameObject> _objects = new List<GameObject>();
    internal static readonly List<Component> _components = new List<Component>();
    internal static readonly List<Object> _destroyQueue = new List<Object>();
    internal static int _frame;
    internal static double _time;

    static readonly List<string> _sceneNames = new List<string>();
    static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
    static bool _loadPending;
    static int _pendingIndex;
    static string _pendingName;

    // One frame: Start for new components, Update, the coroutine pass, then the end-of-frame destroys
    // and a requested scene load. Exceptions are not caught.
    public static void Frame() {
      _frame++;
      _time += DeltaTime;
      foreach (var c in _components.ToArray()) {
        if (c._started || !c._on || c._destroyed) continue;
        c._started = true;
        if (Call(For(c).start, c) is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
      }
      foreach (var c in _components.ToArray()) {
        if (c._started && c._on && !c._destroyed) Call(For(c).update, c);
      }
      Coroutine.RunAll();
      while (_destroyQueue.Count > 0) {
        var queue = _destroyQueue.ToArray();
        _destroyQueue.Clear();
        foreach (var o in queue) DestroyNow(o);
      }
      if (_loadPending) LoadScene();
      _components.RemoveAll(c => c._destroyed);
      _objects.RemoveAll(go => go._destroyed);
    }

    public static void Run(int frames) {
      for (int i = 0; i < frames; i++) Frame();
    }

    // Checks the condition before each frame; false if it still fails after maxFrames frames.
    public static bool RunUntil(Func<bool> condition, int maxFrames) {
      for (int i = 0; i < maxFrames; i++) {
        if (condition()) return true;
        Frame();
      }
      return condition();
    }

    // Scenes get their build index in registration order.
    public static void RegisterScene(string name, Action build) {
      SceneIndex(name);
      _builders[name] = build;
    }

    // Drops every object, scene, coroutine and pending load, and restarts time. PlayerPrefs are
    // emptied; with reloadPlayerPrefs they are read again from the file at next use, as after a restart.
    public static void Reset(bool reloadPlayerPrefs = false) {
      foreach (var go in _objects) {
        go._destroyed = true;
        foreach (var c in go._components) c._destroyed = true;
      }
      _objects.Clear();
      _components.Clear();
      _destroyQueue.Clear();
      Coroutine.Clear();
      _sceneNames.Clear();
      _builders.Clear();
      _loadPending = false;
      _frame = 0;
      _time = 0;
      Application.ResetState();
      PlayerPrefs.ResetState(reloadPlayerPrefs);
      Resources.ResetState();
    }

    internal static int SceneIndex(string name) {
      int index = _sceneNames.IndexOf(name);
      if (index >= 0) return index;
      _sceneNames.Add(name);
      return _sceneNames.Count - 1;
    }

    internal static void RequestLoad(int index, string name) {
      if (name == null) name = index >= 0 && index < _sceneNames.Count ? _sceneNames[index] : "";
      _loadPending = true;
      _pendingIndex = index;
      _pendingName = name;
    }

    static void LoadScene() {
      _loadPending = false;
      foreach (var go in _objects.ToArray()) {
        if (!go._destroyed && go.transform._parent is null && !go._dontDestroyOnLoad) DestroyNow(go);
      }
      Application.loadedLevel = _pendingIndex;
      Application.loadedLevelName = _pendingName;
      // A name with no registered builder still clears the scene objects and sets loadedLevel and
      // loadedLevelName, leaving an empty scene, unlike Unity, which logs an error and does not
      // load a scene that is not in the build.
      if (_builders.TryGetValue(_pendingName, out var build)) build();
    }

    // Lifecycle messages, found by name on the runtime type and its bases, private ones too.
    sealed class Messages {
      internal MethodInfo awake, onEnable, onDisable, start, update, onDestroy;
    }

    static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();

    static Messages For(Component c) {
      var type = c.GetType();
      if (!_messages.TryGetValue(type, out var m)) {
        m = new Messages {
          awake = Find(type, "Awake"), onEnable = Find(type, "OnEnable"), onDisable = Find(type, "OnDisable"),
          start = Find(type, "Start"), update = Find(type, "Update"), onDestroy = Find(type, "OnDestroy")
        };
        _messages[type] = m;
      }
      return m;
    }

    static MethodInfo Find(Type type, string name) {
      const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      for (var t = type; t != null && t != typeof(Component); t = t.BaseType) {
        var m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
        if (m != null) return m;
      }
      return null;
    }

    static object Call(MethodInfo m, Component c) {
      return m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal static void Refresh(GameObject go) {
      if (!go._inScene || go._destroyed) return;
      foreach (var c in go._components.ToArray()) Refresh(c);
      foreach (var child in go.transform._children.ToArray()) Refresh(child._gameObject);
    }

    // Brings one component up to date: Awake the first time its object is active, then OnEnable or
    // OnDisable when its on-state changes. Deactivating the object stops its coroutines.
    internal static void Refresh(Component c) {
      var go = c._gameObject;
      if (c._destroyed || go is null || !go._inScene || go._dying) return;
      var m = For(c);
      if (!c._awoken && go.activeInHierarchy) {
        c._awoken = true;
        Call(m.awake, c);
      }
      bool active = go.activeInHierarchy;
      bool on = active && !c._destroyed && (!(c is Behaviour b) || b._enabled);
      if (on == c._on) return;
      c._on = on;
      if (on) {
        Call(m.onEnable, c);
      } else {
        if (!active && c is MonoBehaviour mb) Coroutine.StopAll(mb);
        Call(m.onDisable, c);
      }
    }

    internal static void DestroyNow(Object o) {
      if (o is null || o._destroyed) return;
      if (o is GameObject go) {
        if (go._dying) return;
        var all = new List<GameObject>();
        go.Collect(all);
        foreach (var g in all) g._dying = true;
        foreach (var g in all) {
          foreach (var c in g._components.ToArray()) Kill(c);
        }
        foreach (var g in all) g._destroyed = true;
        go.transform.Detach();
      } else if (o is Transform) {
        Debug.LogError("Destroying the Transform component is not allowed.");
      } else if (o is Component c) {
        Kill(c);
        c._gameObject?._components.Remove(c);
      } else {
        o._destroyed = true;
      }
    }

    static void Kill(Component c) {
      if (c._destroyed) return;
      var m = For(c);
      if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
      if (c._on) {
        c._on = false;
        Call(m.onDisable, c);
      }
      if (c._awoken) Call(m.onDestroy, c);
      c._destroyed = true;
    }
  }

  public static class Time {
    public static float deltaTime { get { return EngineLoop.DeltaTime; } }

    public static float time { get { return (float)EngineLoop._time; } }
  }
}
