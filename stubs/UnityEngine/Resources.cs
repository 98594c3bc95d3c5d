// Stand-in for the Unity engine: Resources, reading JSON assets from the output folder's Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
  // An asset is {"name": "...", "components": {"Full.Type.Name": {"field": value}}, "children": [assets]}.
  // A child with "active": false is inactive, and so are its copies in clones of the asset.
  // Inside field values {"ref": "Child/Path"} points into the same asset ("" = its root). A loaded
  // asset is a template: outside the scene, inactive, with no lifecycle calls, and cached per path.
  public static class Resources {
    const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>();
    static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

    static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

    public static Object Load(string path) { return LoadAsset(path); }

    public static T Load<T>(string path) where T : Object { return As(LoadAsset(path), typeof(T)) as T; }

    // The T of each asset in the folder, by file name.
    public static T[] LoadAll<T>(string path) where T : Object {
      var result = new List<T>();
      var folder = Path.Combine(root, path);
      if (!Directory.Exists(folder)) return result.ToArray();
      var files = Directory.GetFiles(folder, "*.json");
      Array.Sort(files, StringComparer.Ordinal);
      foreach (var file in files) {
        if (As(LoadAsset(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file)), typeof(T)) is T found) result.Add(found);
      }
      return result.ToArray();
    }

    internal static void ResetState() { _cache.Clear(); }

    static GameObject LoadAsset(string path) {
      if (_cache.TryGetValue(path, out var cached)) return cached;
      var file = Path.Combine(root, path + ".json");
      if (!File.Exists(file)) return null;
      var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
      using (var doc = JsonDocument.Parse(File.ReadAllText(file), options)) {
        var pending = new List<KeyValuePair<object, JsonElement>>();
        var asset = Build(doc.RootElement, null, Path.GetFileName(path), pending);
        _cache[path] = asset;
        foreach (var p in pending) SetMembers(p.Key, p.Value, asset);
        return asset;
      }
    }

    static GameObject Build(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<object, JsonElement>> pending) {
      var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName, false);
      if (parent is not null) go.transform.Attach(parent);
      if (e.TryGetProperty("active", out var active)) go._activeSelf = active.GetBoolean();
      if (e.TryGetProperty("components", out var components)) {
        foreach (var p in components.EnumerateObject()) {
          var type = FindType(p.Name);
          if (type == null) {
            Debug.LogWarning("Resources: unknown component type " + p.Name);
            continue;
          }
          var c = type == typeof(Transform) ? go.transform : go.Attach(type);
          pending.Add(new KeyValuePair<object, JsonElement>(c, p.Value));
        }
      }
      if (e.TryGetProperty("children", out var children)) {
        foreach (var child in children.EnumerateArray()) Build(child, go.transform, "GameObject", pending);
      }
      return go;
    }

    // Sets fields by name (public or private, inherited).
    static void SetMembers(object target, JsonElement values, GameObject asset) {
      foreach (var p in values.EnumerateObject()) {
        FieldInfo f = null;
        for (var t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Members);
        if (f == null) Debug.LogWarning("Resources: no field " + p.Name + " on " + target.GetType().FullName);
        else f.SetValue(target, Read(p.Value, f.FieldType, asset));
      }
    }

    static object Read(JsonElement v, Type t, GameObject asset) {
      if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
      if (t == typeof(string)) return v.GetString();
      if (t == typeof(bool)) return v.GetBoolean();
      if (t.IsEnum) return Enum.Parse(t, v.GetString());
      if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
      if (t.IsArray) {
        var items = new List<JsonElement>(v.EnumerateArray());
        var array = Array.CreateInstance(t.GetElementType(), items.Count);
        for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i], t.GetElementType(), asset), i);
        return array;
      }
      // A field holding a UnityEngine.Object can only point into the same asset, by its "ref"
      // path, unlike Unity, where serialized references can also point to other assets.
      if (typeof(Object).IsAssignableFrom(t)) return As(FindPath(asset, v.GetProperty("ref").GetString()), t);
      var obj = Object.NewInstance(t);
      SetMembers(obj, v, asset);
      return obj;
    }

    // The GameObject itself, or its component of the wanted type.
    static object As(GameObject go, Type t) {
      if (go is null) return null;
      return t.IsInstanceOfType(go) ? go : go.GetComponent(t);
    }

    static GameObject FindPath(GameObject asset, string path) {
      var t = asset.transform;
      if (!string.IsNullOrEmpty(path)) {
        foreach (var part in path.Split('/')) {
          t = t.Find(part);
          if (t is null) {
            Debug.LogWarning("Resources: no child " + path + " in " + asset.name);
            return null;
          }
        }
      }
      return t._gameObject;
    }

    // By full name in the loaded assemblies, then in the assemblies they reference.
    static Type FindType(string name) {
      if (_types.TryGetValue(name, out var type)) return type;
      var loaded = AppDomain.CurrentDomain.GetAssemblies();
      foreach (var a in loaded) {
        type = type ?? a.GetType(name);
      }
      foreach (var a in loaded) {
        foreach (var r in a.GetReferencedAssemblies()) {
          try {
            if (type == null) type = Assembly.Load(r).GetType(name);
          } catch (IOException) {
          }
        }
      }
      _types[name] = type;
      return type;
    }
  }
}
