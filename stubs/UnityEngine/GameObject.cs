// Stand-in for the Unity engine: scene objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> _components = new List<Component>();
    internal bool _activeSelf = true;
    internal bool _inScene;
    internal bool _dontDestroyOnLoad;
    internal bool _dying;

    public GameObject(string name) : this(name, true) { }

    // A GameObject outside the scene is a template (Resources) or a clone under construction.
    internal GameObject(string name, bool inScene) {
      _name = name;
      transform = new Transform { _gameObject = this };
      _components.Add(transform);
      if (inScene) Enter();
    }

    public Transform transform { get; }

    public int layer { get; set; }

    // Templates loaded by Resources report false.
    public bool activeSelf { get { return _inScene && _activeSelf; } }

    public bool activeInHierarchy {
      get {
        var parent = transform._parent;
        return _inScene && _activeSelf && !_destroyed && (parent is null || parent._gameObject.activeInHierarchy);
      }
    }

    public void SetActive(bool value) {
      if (_activeSelf == value) return;
      _activeSelf = value;
      EngineLoop.Refresh(this);
    }

    public T AddComponent<T>() where T : Component { return (T)Attach(typeof(T)); }

    internal Component Attach(Type type) {
      var c = (Component)Activator.CreateInstance(type, true);
      c._gameObject = this;
      _components.Add(c);
      if (_inScene) {
        EngineLoop._components.Add(c);
        EngineLoop.Refresh(c);
      }
      return c;
    }

    public T GetComponent<T>() {
      foreach (var c in _components) {
        if (c is T found) return found;
      }
      return default(T);
    }

    public Component GetComponent(Type type) {
      foreach (var c in _components) {
        if (type.IsInstanceOfType(c)) return c;
      }
      return null;
    }

    public T[] GetComponents<T>() {
      var result = new List<T>();
      foreach (var c in _components) {
        if (c is T found) result.Add(found);
      }
      return result.ToArray();
    }

    // Self first, then the descendants depth first; inactive ones are included.
    public T GetComponentInChildren<T>() {
      var all = GetComponentsInChildren<T>();
      return all.Length > 0 ? all[0] : default(T);
    }

    /// <summary>
    /// Unity's GetComponentsInChildren&lt;T&gt;() leaves out inactive GameObjects unless asked to
    /// include them, whereas this stub returns matches from every object in the hierarchy, active
    /// or not.
    /// </summary>
    public T[] GetComponentsInChildren<T>() {
      var objects = new List<GameObject>();
      Collect(objects);
      var result = new List<T>();
      foreach (var go in objects) result.AddRange(go.GetComponents<T>());
      return result.ToArray();
    }

    internal void Collect(List<GameObject> into) {
      into.Add(this);
      foreach (var child in transform._children) child._gameObject.Collect(into);
    }

    // Puts this hierarchy into the scene, then wakes what is active.
    internal void Enter() {
      var objects = new List<GameObject>();
      Collect(objects);
      foreach (var go in objects) {
        go._inScene = true;
        EngineLoop._objects.Add(go);
        EngineLoop._components.AddRange(go._components);
      }
      EngineLoop.Refresh(this);
    }
  }

  public class Component : Object {
    [NonSerialized] internal GameObject _gameObject;
    [NonSerialized] internal bool _awoken;
    [NonSerialized] internal bool _on;
    [NonSerialized] internal bool _started;

    public GameObject gameObject { get { return _gameObject; } }

    public Transform transform { get { return _gameObject?.transform; } }

    internal override string GetName() { return _gameObject is null ? _name : _gameObject._name; }

    internal override void SetName(string value) {
      if (_gameObject is null) _name = value; else _gameObject._name = value;
    }

    public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

    public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

    public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

    public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

    public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
  }

  public class Behaviour : Component {
    internal bool _enabled = true;

    public bool enabled {
      get { return _enabled; }
      set {
        if (_enabled == value) return;
        _enabled = value;
        EngineLoop.Refresh(this);
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

    public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, null, false); }

    public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, value, true); }

    public void StopCoroutine(IEnumerator routine) {
      Coroutine.Stop(co => ReferenceEquals(co._owner, this) && ReferenceEquals(co._routine, routine));
    }

    public void StopCoroutine(string methodName) {
      Coroutine.Stop(co => ReferenceEquals(co._owner, this) && co._method == methodName);
    }

    // Finds the method on the runtime type (private too, base types after). A method that is not an
    // iterator has run by the time this returns, and its Coroutine is already finished.
    Coroutine StartByName(string methodName, object value, bool hasValue) {
      if (!Coroutine.CanRun(this)) return Coroutine.Refuse(this);
      const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      MethodInfo best = null;
      int bestScore = 0;
      for (var t = GetType(); t != null; t = t.BaseType) {
        foreach (var m in t.GetMethods(flags)) {
          if (m.Name != methodName) continue;
          var ps = m.GetParameters();
          int score = 0;
          if (ps.Length == 0) score = hasValue ? 1 : 2;
          else if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) score = hasValue ? 2 : 1;
          if (score > bestScore) {
            best = m;
            bestScore = score;
          }
        }
      }
      if (best == null) {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return new Coroutine { _done = true };
      }
      var args = best.GetParameters().Length == 1 ? new[] { value } : null;
      var result = best.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
      if (result is IEnumerator routine) return Coroutine.Start(this, routine, methodName);
      return new Coroutine { _done = true };
    }
  }

  public sealed class Transform : Component {
    internal Vector3 _localPosition;
    internal Quaternion _localRotation = Quaternion.identity;
    internal Vector3 _localScale = Vector3.one;
    [NonSerialized] internal Transform _parent;
    [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

    internal Transform() { }

    public Vector3 localPosition {
      get { return _localPosition; }
      set { _localPosition = value; }
    }

    public Quaternion localRotation {
      get { return _localRotation; }
      set { _localRotation = value; }
    }

    public Vector3 localScale {
      get { return _localScale; }
      set { _localScale = value; }
    }

    // Rotation is left out of the position maths.
    public Vector3 position {
      // Unity also turns the local position by the parent's rotation; here a rotated parent leaves
      // its children's world positions where an unrotated one would.
      get { return _parent is null ? _localPosition : _parent.position + Mul(_localPosition, _parent.lossyScale); }
      set { _localPosition = _parent is null ? value : Div(value - _parent.position, _parent.lossyScale); }
    }

    public Vector3 lossyScale {
      get { return _parent is null ? _localScale : Mul(_parent.lossyScale, _localScale); }
    }

    // Setting the parent keeps the world position and scale.
    public Transform parent {
      get { return _parent; }
      set {
        if (ReferenceEquals(value, _parent)) return;
        var worldPosition = position;
        var worldScale = lossyScale;
        Detach();
        if (value is not null) Attach(value);
        position = worldPosition;
        _localScale = value is null ? worldScale : Div(worldScale, value.lossyScale);
        EngineLoop.Refresh(_gameObject);
      }
    }

    public int childCount { get { return _children.Count; } }

    public Transform GetChild(int index) { return _children[index]; }

    // Direct children only.
    public Transform Find(string name) {
      // Unity's Find also takes a path such as "a/b" through grandchildren, whereas this stub only
      // compares each direct child's name with the whole string.
      foreach (var child in _children) {
        if (child.name == name) return child;
      }
      return null;
    }

    /// <summary>
    /// Unity's Translate(x, y, z) moves along the object's own rotated axes by default, whereas
    /// this stub adds the offset in world space, as if rotation were identity.
    /// </summary>
    public void Translate(float x, float y, float z) { position = position + new Vector3(x, y, z); }

    /// <summary>
    /// Always a new, empty value, unlike Unity, which returns the transform's real matrix; it
    /// carries no numbers here.
    /// </summary>
    public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4(); } }

    internal void Attach(Transform parent) {
      _parent = parent;
      parent._children.Add(this);
    }

    internal void Detach() {
      if (_parent is not null) _parent._children.Remove(this);
      _parent = null;
    }

    static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

    static Vector3 Div(Vector3 a, Vector3 b) {
      return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
  }
}
