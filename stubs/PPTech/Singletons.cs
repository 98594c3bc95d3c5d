// Stand-in for the maker's framework: singleton behaviours (SingletonBehaviour, AutoSingletonBehaviour, GlobalSingletonBehaviour, GlobalSingleton).
using System.Collections.Generic;
using UnityEngine;

internal interface ISingletonEntry {
  bool isRegistered { get; }
}

/// <summary>
/// Every SingletonBehaviour made, kept apart from the generic statics so that
/// SingletonBehaviour&lt;Sub&gt;.current finds an instance that registered under its base type.
/// </summary>
internal static class SingletonRegistry {
  private static readonly List<MonoBehaviour> _instances = new List<MonoBehaviour>();

  public static void Add(MonoBehaviour instance) {
    _instances.RemoveAll(item => item == null);
    _instances.Add(instance);
  }

  /// <summary>
  /// The newest live instance assignable to T that has run its Awake or is active in the scene
  /// (templates are not), or null. Destroyed entries are dropped on the way.
  /// </summary>
  public static T Find<T>() where T : MonoBehaviour {
    for (var i = _instances.Count - 1; i >= 0; i--) {
      var item = _instances[i];
      if (item == null) {
        _instances.RemoveAt(i);
        continue;
      }
      var found = item as T;
      if (found == null) continue;
      if (((ISingletonEntry)item).isRegistered) return found;
      if (item.gameObject != null && item.gameObject.activeInHierarchy) return found;
    }
    return null;
  }
}

/// <summary>
/// A behaviour with one live instance per scene. `current` returns the instance of T, or of any
/// subclass of T, that registered in Awake; failing that, the newest active one; else null.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour, ISingletonEntry where T : MonoBehaviour {
  private static T _current;

  [System.NonSerialized] private bool _registered;

  public SingletonBehaviour() {
    SingletonRegistry.Add(this);
  }

  public static T current {
    get {
      if (_current == null) _current = SingletonRegistry.Find<T>();
      return _current;
    }
  }

  bool ISingletonEntry.isRegistered {
    get { return _registered; }
  }

  /// <summary>
  /// Subclasses that declare their own Awake override this one and call base.Awake().
  /// </summary>
  protected virtual void Awake() {
    _registered = true;
    var typed = this as T;
    if (typed != null) _current = typed;
  }
}

/// <summary>
/// A singleton that creates a GameObject holding T the first time `current` finds none.
/// </summary>
public class AutoSingletonBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour {
  public static new T current {
    get { return SingletonBehaviour<T>.current ?? new GameObject(typeof(T).Name).AddComponent<T>(); }
  }
}

/// <summary>
/// One instance for the whole run: `current` creates it when none is alive, it survives scene
/// loads, and a second instance destroys itself in Awake. DoAwake runs once, for the instance
/// that stays.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T> {
  private static T _current;

  public static T current {
    get {
      // AddComponent runs Awake, which sets _current.
      if (_current == null) new GameObject(typeof(T).Name).AddComponent<T>();
      return _current;
    }
  }

  protected virtual void Awake() {
    if (_current != null && _current != this) {
      enabled = false;
      Destroy(gameObject);
      return;
    }
    _current = (T)this;
    DontDestroyOnLoad(gameObject);
    DoAwake();
  }

  /// <summary>
  /// Initialisation for the surviving instance, run once from Awake.
  /// </summary>
  protected virtual void DoAwake() {
  }
}

/// <summary>
/// Static access to a global singleton: the same instance as GlobalSingletonBehaviour&lt;T&gt;.current.
/// </summary>
public static class GlobalSingleton<T> where T : GlobalSingletonBehaviour<T> {
  public static T current {
    get { return GlobalSingletonBehaviour<T>.current; }
  }
}
