// Stand-in for the Unity engine: math helpers, random numbers and value types.
using System;

namespace UnityEngine {
  public static class Mathf {
    public static float Abs(float f) { return Math.Abs(f); }

    public static int Max(int a, int b) { return a > b ? a : b; }

    public static float Max(float a, float b) { return a > b ? a : b; }

    public static int Min(int a, int b) { return a < b ? a : b; }

    public static float Min(float a, float b) { return a < b ? a : b; }

    public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

    public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

    // t wrapped into [0, length).
    public static float Repeat(float t, float length) {
      var r = t - (float)Math.Floor(t / length) * length;
      return r < 0f ? 0f : r > length ? length : r;
    }

    // 0 up to length and back down, period 2 * length.
    public static float PingPong(float t, float length) {
      return length - Math.Abs(Repeat(t, length * 2f) - length);
    }

    public static int FloorToInt(float f) { return (int)Math.Floor(f); }

    // Halves go to the even neighbour.
    public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
  }

  public static class Random {
    static int _seed = Environment.TickCount;
    /// <summary>
    /// A given seed repeats the same sequence from run to run in this stub, but it is not the
    /// sequence Unity produces for that seed, because System.Random computes its numbers another
    /// way.
    /// </summary>
    static System.Random _random = new System.Random(_seed);

    public static int seed {
      get { return _seed; }
      set {
        _seed = value;
        _random = new System.Random(value);
      }
    }

    // min inclusive, max exclusive; min when the range is empty.
    public static int Range(int min, int max) { return min >= max ? min : _random.Next(min, max); }

    // Both ends inclusive.
    public static float Range(float min, float max) { return min + (max - min) * value; }

    public static float value { get { return (float)(_random.Next() / (double)(int.MaxValue - 1)); } }
  }

  public struct Vector2 {
    public float x;
    public float y;

    public Vector2(float x, float y) {
      this.x = x;
      this.y = y;
    }

    public static Vector2 zero { get { return new Vector2(0f, 0f); } }

    public static Vector2 one { get { return new Vector2(1f, 1f); } }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
      t = Mathf.Clamp01(t);
      return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

    public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }

    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

    public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }

    public override int GetHashCode() { return HashCode.Combine(x, y); }

    /// <summary>
    /// Floats are printed in full .NET form, e.g. (0.123, 1), while Unity rounds each component to
    /// a fixed number of decimals, so logged text differs.
    /// </summary>
    public override string ToString() { return "(" + x + ", " + y + ")"; }
  }

  public struct Vector3 {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

    public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

    public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

    public void Set(float newX, float newY, float newZ) {
      x = newX;
      y = newY;
      z = newZ;
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
      t = Mathf.Clamp01(t);
      return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

    public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }

    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }

    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

    public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }

    public override int GetHashCode() { return HashCode.Combine(x, y, z); }

    /// <summary>
    /// As with Vector2, components keep their full .NET form rather than Unity's fixed decimals.
    /// </summary>
    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
  }

  public struct Quaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      var length = axis.magnitude;
      if (length == 0f) return identity;
      var half = angle * Math.PI / 360.0;
      var s = (float)Math.Sin(half) / length;
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
    }

    public override string ToString() { return "(" + x + ", " + y + ", " + z + ", " + w + ")"; }
  }

  public struct Color {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b) : this(r, g, b, 1f) { }

    public Color(float r, float g, float b, float a) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color white { get { return new Color(1f, 1f, 1f); } }

    public static Color black { get { return new Color(0f, 0f, 0f); } }

    public static Color yellow { get { return new Color(1f, 1f, 0f); } }

    public static Color Lerp(Color from, Color to, float t) {
      t = Mathf.Clamp01(t);
      return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
          from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    /// <summary>
    /// Unity prints each channel with a fixed number of decimals; here the .NET default applies, so
    /// white shows as RGBA(1, 1, 1, 1).
    /// </summary>
    public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
  }

  public struct Rect {
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

    public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
  }

  // Opaque: only passed from Transform.localToWorldMatrix to Gizmos.matrix.
  public struct Matrix4x4 {
  }
}
