// Stand-in for the Unity engine: the base of engine objects, with cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  public class Object {
    [NonSerialized] internal string _name = "";
    [NonSerialized] internal bool _destroyed;

    public string name {
      get { return GetName(); }
      set { SetName(value); }
    }

    internal virtual string GetName() { return _name; }
    internal virtual void SetName(string value) { _name = value; }

    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    // A destroyed object compares equal to null and converts to false.
    public static implicit operator bool(Object o) { return !IsNull(o); }

    public static bool operator ==(Object a, Object b) {
      bool aNull = IsNull(a), bNull = IsNull(b);
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) { return !(a == b); }

    static bool IsNull(Object o) { return o is null || o._destroyed; }

    public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
      return (T)Clone(original, position, rotation);
    }

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) {
      if (!IsNull(obj)) EngineLoop._destroyQueue.Add(obj);
    }

    public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? ((Component)target)._gameObject;
      var root = go.transform;
      while (root._parent is not null) root = root._parent;
      // Given a child, this stub marks its topmost ancestor, unlike Unity, which accepts only root
      // objects and warns for others.
      root._gameObject._dontDestroyOnLoad = true;
    }

    // A GameObject or a Component clones the whole hierarchy; other objects are copied field by field.
    static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
      if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      var source = original as GameObject ?? (original as Component)?._gameObject;
      if (source is null) {
        var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
        CopyFields(original, copy, null, 0);
        copy._name = original._name + "(Clone)";
        return copy;
      }
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var root = CloneTree(source, null, map);
      foreach (var pair in map) {
        if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
      }
      root._name = source._name + "(Clone)";
      // A template outside the scene always yields an active clone, even when its own flag is off,
      // whereas Unity keeps an inactive prefab's clone inactive; clones of scene objects keep
      // their flag.
      root._activeSelf = !source._inScene || source._activeSelf;
      root.transform._localPosition = position ?? source.transform.position;
      if (rotation.HasValue) root.transform._localRotation = rotation.Value;
      root.Enter();
      return original is Component ? (Object)map[original] : root;
    }

    static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map) {
      var go = new GameObject(source._name, false);
      go.layer = source.layer;
      go._activeSelf = source._activeSelf;
      map[source] = go;
      map[source.transform] = go.transform;
      if (parent is not null) go.transform.Attach(parent);
      foreach (var c in source._components) {
        if (!(c is Transform)) map[c] = go.Attach(c.GetType());
      }
      foreach (var child in source.transform._children) CloneTree(child._gameObject, go.transform, map);
      return go;
    }

    // Copies every instance field below the engine base classes, except [NonSerialized], readonly and
    // delegate fields. References found in the map (the cloned hierarchy) point at the clones.
    static void CopyFields(object source, object target, Dictionary<object, object> map, int depth) {
      const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      for (var t = source.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
        foreach (var f in t.GetFields(flags)) {
          // Private fields are copied too, unlike Unity's Instantiate, which copies only
          // serialized fields (public, or marked SerializeField) and leaves other private fields
          // at their initial values.
          if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
        }
      }
    }

    // Arrays and List<T> get new containers; [Serializable] game classes and structs are copied deeply;
    // any other reference is shared.
    static object CopyValue(object value, Dictionary<object, object> map, int depth) {
      if (value == null) return null;
      if (value is Object o) return map != null && map.TryGetValue(o, out var clone) ? clone : o;
      var t = value.GetType();
      if (t.IsPrimitive || t.IsEnum || value is string) return value;
      if (value is Array array && array.Rank == 1) {
        var copy = (Array)array.Clone();
        if (!t.GetElementType().IsPrimitive) {
          for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
        }
        return copy;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var list = (IList)Activator.CreateInstance(t);
        foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth));
        return list;
      }
      if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")) {
        var copy = t.IsValueType ? value : NewInstance(t);
        CopyFields(value, copy, map, depth + 1);
        return copy;
      }
      return value;
    }

    internal static object NewInstance(Type t) {
      const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      if (t.IsValueType || t.GetConstructor(flags, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
      return RuntimeHelpers.GetUninitializedObject(t);
    }
  }
}
