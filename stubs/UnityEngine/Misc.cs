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

  // An inspector slider; nothing reads the bounds.
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : PropertyAttribute {
    public RangeAttribute(float min, float max) { }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
  public sealed class HideInInspector : Attribute {
  }
}
