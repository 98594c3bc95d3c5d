// Stand-in for the maker's JSON library: a JSON array.
using System.Collections;
using System.Collections.Generic;

namespace LitJson {
  public class JArray : JValue, IEnumerable<JValue> {
    private readonly List<JValue> _items;

    public JArray() {
      _items = new List<JValue>();
    }

    public JArray(int capacity) {
      _items = new List<JValue>(capacity);
    }

    public new int Count {
      get { return _items.Count; }
    }

    protected override int CountItems() {
      return _items.Count;
    }

    public JValue this[int index] {
      get { return _items[index]; }
    }

    /// <summary>The element as a string (see JValue.String()).</summary>
    public string String(int index) {
      return _items[index].String();
    }

    public void Add(JValue value) {
      _items.Add(value ?? nullValue);
    }

    /// <summary>True when an element equals value (primitives compare by value).</summary>
    public bool ContainsValue(JValue value) {
      return _items.Contains(value ?? nullValue);
    }

    public IEnumerator<JValue> GetEnumerator() {
      return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public override void WriteJson(JsonWriter writer) {
      writer.WriteArrayStart();
      foreach (var item in _items) {
        item.WriteJson(writer);
      }
      writer.WriteArrayEnd();
    }
  }
}
