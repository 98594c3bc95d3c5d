// Stand-in for the maker's JSON library: the JValue tree (primitives here, JObject and JArray beside) read and written through LitJson 0.19.0's JsonReader and JsonWriter.
using System;
using System.Globalization;
using System.Text;

namespace LitJson {
  /// <summary>
  /// A JSON value: null, bool, number or string here; objects and arrays are the subclasses
  /// JObject and JArray. Primitives are immutable and compare by value.
  /// </summary>
  public class JValue : IEquatable<JValue> {
    private enum Kind { Null, Bool, Integer, Real, String, Container }

    private static readonly JValue _null = new JValue(Kind.Null);

    private readonly Kind _kind;
    private readonly bool _bool;
    private readonly long _long;
    private readonly double _double;
    private readonly string _string;

    /// <summary>Base constructor for JObject and JArray.</summary>
    protected JValue() {
      _kind = Kind.Container;
    }

    private JValue(Kind kind) {
      _kind = kind;
    }

    private JValue(bool value) {
      _kind = Kind.Bool;
      _bool = value;
    }

    private JValue(long value) {
      _kind = Kind.Integer;
      _long = value;
    }

    private JValue(double value) {
      _kind = Kind.Real;
      _double = value;
    }

    private JValue(string value) {
      _kind = value == null ? Kind.Null : Kind.String;
      _string = value;
    }

    /// <summary>The JSON null; also what a stored C# null becomes.</summary>
    internal static JValue nullValue { get { return _null; } }

    public static implicit operator JValue(bool value) {
      return new JValue(value);
    }

    public static implicit operator JValue(int value) {
      return new JValue((long)value);
    }

    public static implicit operator JValue(string value) {
      return value == null ? _null : new JValue(value);
    }

    // ---- Values of this node ----

    /// <summary>A bool as is; numbers are true when not zero; "true"/"false" strings; else false.</summary>
    public bool Bool() {
      switch (_kind) {
        case Kind.Bool: return _bool;
        case Kind.Integer: return _long != 0;
        case Kind.Real: return _double != 0;
        case Kind.String:
          bool parsed;
          return bool.TryParse(_string, out parsed) && parsed;
        default: return false;
      }
    }

    /// <summary>An integer as is; reals are truncated; bools are 1/0; numeric strings are parsed; else 0.</summary>
    public int Int() {
      switch (_kind) {
        case Kind.Bool: return _bool ? 1 : 0;
        case Kind.Integer: return unchecked((int)_long);
        case Kind.Real: return (int)_double;
        case Kind.String:
          int parsed;
          return int.TryParse(_string, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
        default: return 0;
      }
    }

    /// <summary>A string as is; bools and numbers as their JSON text; null for null, objects and arrays.</summary>
    public string String() {
      switch (_kind) {
        case Kind.String: return _string;
        case Kind.Bool: return _bool ? "true" : "false";
        case Kind.Integer: return _long.ToString(CultureInfo.InvariantCulture);
        case Kind.Real: return _double.ToString("R", CultureInfo.InvariantCulture);
        default: return null;
      }
    }

    /// <summary>This node as an object, or null when it is not one.</summary>
    public JObject Object() {
      return this as JObject;
    }

    /// <summary>Number of members or elements; 0 for primitives.</summary>
    public int Count() {
      return CountItems();
    }

    protected virtual int CountItems() {
      return 0;
    }

    // ---- Members by key (only an object has any) ----

    private JValue Member(string key) {
      var obj = this as JObject;
      JValue value;
      if (obj == null || !obj.TryGetValue(key, out value)) return null;
      return value;
    }

    /// <summary>The member as a bool; false when missing.</summary>
    public bool Bool(string key) {
      var value = Member(key);
      return value != null && value.Bool();
    }

    /// <summary>The member as an int; defaultValue when missing or null.</summary>
    public int Int(string key, int defaultValue = 0) {
      var value = Member(key);
      return value == null || value._kind == Kind.Null ? defaultValue : value.Int();
    }

    /// <summary>The member as a string; null when missing.</summary>
    public string String(string key) {
      var value = Member(key);
      return value == null ? null : value.String();
    }

    /// <summary>The member when it is an array; otherwise null.</summary>
    public JArray Array(string key) {
      return Member(key) as JArray;
    }

    /// <summary>The member when it is an object; otherwise null.</summary>
    public JObject Object(string key) {
      return Member(key) as JObject;
    }

    // ---- Equality (by value for primitives, by reference for objects and arrays) ----

    public bool Equals(JValue other) {
      if (ReferenceEquals(this, other)) return true;
      if (other == null || _kind == Kind.Container || other._kind == Kind.Container) return false;
      if (IsNumber() && other.IsNumber()) {
        if (_kind == Kind.Integer && other._kind == Kind.Integer) return _long == other._long;
        return AsDouble() == other.AsDouble();
      }
      if (_kind != other._kind) return false;
      switch (_kind) {
        case Kind.Null: return true;
        case Kind.Bool: return _bool == other._bool;
        case Kind.String: return string.Equals(_string, other._string, StringComparison.Ordinal);
        default: return false;
      }
    }

    public override bool Equals(object obj) {
      return Equals(obj as JValue);
    }

    public override int GetHashCode() {
      switch (_kind) {
        case Kind.Bool: return _bool.GetHashCode();
        case Kind.String: return _string.GetHashCode();
        case Kind.Container: return base.GetHashCode();
        // Numbers hash as doubles, so that an integer and the equal real agree; null as 0.
        default: return AsDouble().GetHashCode();
      }
    }

    private bool IsNumber() {
      return _kind == Kind.Integer || _kind == Kind.Real;
    }

    private double AsDouble() {
      return _kind == Kind.Integer ? _long : _double;
    }

    // ---- Reading ----

    /// <summary>
    /// Reads the reader's next whole value (an object or array at the top level, as LitJson's
    /// reader demands) into a tree. Throws JsonException on bad or truncated input.
    /// </summary>
    public static JValue ReadJson(JsonReader reader) {
      Next(reader);
      return ReadValue(reader);
    }

    /// <summary>Parses JSON text (for example a stored save).</summary>
    public static JValue Parse(string json) {
      return ReadJson(new JsonReader(json));
    }

    private static JValue ReadValue(JsonReader reader) {
      switch (reader.Token) {
        case JsonToken.ObjectStart:
          var obj = new JObject();
          while (true) {
            Next(reader);
            if (reader.Token == JsonToken.ObjectEnd) return obj;
            if (reader.Token != JsonToken.PropertyName) throw new JsonException("Expected a property name");
            var key = (string)reader.Value;
            Next(reader);
            obj[key] = ReadValue(reader);
          }
        case JsonToken.ArrayStart:
          var array = new JArray();
          while (true) {
            Next(reader);
            if (reader.Token == JsonToken.ArrayEnd) return array;
            array.Add(ReadValue(reader));
          }
        case JsonToken.Int: return new JValue((long)(int)reader.Value);
        case JsonToken.Long: return new JValue((long)reader.Value);
        case JsonToken.Double: return new JValue((double)reader.Value);
        case JsonToken.String: return (string)reader.Value;
        case JsonToken.Boolean: return (bool)reader.Value;
        case JsonToken.Null: return _null;
        default: throw new JsonException("Unexpected JSON token " + reader.Token);
      }
    }

    private static void Next(JsonReader reader) {
      if (!reader.Read()) throw new JsonException("Unexpected end of the JSON input");
    }

    // ---- Writing ----

    /// <summary>Writes this value to the writer.</summary>
    public virtual void WriteJson(JsonWriter writer) {
      switch (_kind) {
        case Kind.Bool: writer.Write(_bool); break;
        case Kind.Integer: writer.Write(_long); break;
        case Kind.Real: writer.Write(_double); break;
        case Kind.String: writer.Write(_string); break;
        default: writer.Write((string)null); break;
      }
    }

    /// <summary>Compact JSON text of this value.</summary>
    public string ToJson() {
      var text = new StringBuilder();
      // Validation off so that a bare primitive may be written too.
      var writer = new JsonWriter(text) { Validate = false };
      WriteJson(writer);
      return text.ToString();
    }

    public override string ToString() {
      return ToJson();
    }
  }
}
