// Stand-in for the maker's JSON library: a JSON object whose members keep their insertion order.
using System.Collections;
using System.Collections.Generic;

namespace LitJson {
  public class JObject : JValue, IEnumerable<KeyValuePair<string, JValue>> {
    private readonly List<string> _keys = new List<string>();
    private readonly Dictionary<string, JValue> _values = new Dictionary<string, JValue>();

    /// <summary>Get: the member, or null when missing. Set: adds or replaces (null stores JSON null).</summary>
    public JValue this[string key] {
      get {
        JValue value;
        return _values.TryGetValue(key, out value) ? value : null;
      }
      set {
        if (!_values.ContainsKey(key)) _keys.Add(key);
        _values[key] = value ?? nullValue;
      }
    }

    public new int Count {
      get { return _keys.Count; }
    }

    protected override int CountItems() {
      return _keys.Count;
    }

    public bool ContainsKey(string key) {
      return _values.ContainsKey(key);
    }

    public bool TryGetValue(string key, out JValue value) {
      return _values.TryGetValue(key, out value);
    }

    /// <summary>Removes the member; a missing key is no error.</summary>
    public void Remove(string key) {
      if (_values.Remove(key)) _keys.Remove(key);
    }

    /// <summary>The array under key, created empty and stored when absent (or not an array).</summary>
    public JArray EnsureArray(string key) {
      var array = this[key] as JArray;
      if (array == null) {
        array = new JArray();
        this[key] = array;
      }
      return array;
    }

    public IEnumerator<KeyValuePair<string, JValue>> GetEnumerator() {
      foreach (var key in _keys) {
        yield return new KeyValuePair<string, JValue>(key, _values[key]);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public override void WriteJson(JsonWriter writer) {
      writer.WriteObjectStart();
      foreach (var key in _keys) {
        writer.WritePropertyName(key);
        _values[key].WriteJson(writer);
      }
      writer.WriteObjectEnd();
    }
  }
}
