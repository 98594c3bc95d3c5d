// Stand-in for the Unity engine: logging, gizmos (no-ops) and inspector attributes.
using System;

namespace UnityEngine {
  public static class Debug {
    public static void Log(object message) { Console.WriteLine(message); }

    public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

    public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
  }

  // Editor drawing; nothing is drawn.
  public static class Gizmos {
    public static Color color { get; set; }

    public static Matrix4x4 matrix { get; set; }

    public static void DrawSphere(Vector3 center, float radius) { }

    public static void DrawCube(Vector3 center, Vector3 size) { }
  }

  public abstract class PropertyAttribute : Attribute {
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : PropertyAttribute {
    public readonly float min;
    public readonly float max;

    public RangeAttribute(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
  public sealed class HideInInspector : Attribute {
  }
}
