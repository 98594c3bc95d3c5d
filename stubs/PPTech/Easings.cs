// Stand-in for the maker's framework: easing curves (the standard Penner formulas).
using System;
using System.Collections.Generic;

public enum EasingType {
  Linear,
  EaseInQuad,
  EaseOutQuad,
  EaseInOutQuad,
  EaseInCubic,
  EaseOutCubic,
  EaseInOutCubic,
  EaseInSine,
  EaseOutSine,
  EaseInOutSine,
  EaseInCirc,
  EaseOutCirc,
  EaseInOutCirc
}

/// <summary>
/// A curve from start (t = 0) to end (t = 1).
/// </summary>
public delegate float EasingFunc(float start, float end, float t);

public static class Easings {
  public static readonly Dictionary<EasingType, EasingFunc> easings = new Dictionary<EasingType, EasingFunc> {
    { EasingType.Linear, linear },
    { EasingType.EaseInQuad, easeInQuad },
    { EasingType.EaseOutQuad, easeOutQuad },
    { EasingType.EaseInOutQuad, easeInOutQuad },
    { EasingType.EaseInCubic, easeInCubic },
    { EasingType.EaseOutCubic, easeOutCubic },
    { EasingType.EaseInOutCubic, easeInOutCubic },
    { EasingType.EaseInSine, easeInSine },
    { EasingType.EaseOutSine, easeOutSine },
    { EasingType.EaseInOutSine, easeInOutSine },
    { EasingType.EaseInCirc, easeInCirc },
    { EasingType.EaseOutCirc, easeOutCirc },
    { EasingType.EaseInOutCirc, easeInOutCirc },
  };

  public static float linear(float start, float end, float t) {
    return start + (end - start) * t;
  }

  public static float easeInQuad(float start, float end, float t) {
    return start + (end - start) * t * t;
  }

  public static float easeOutQuad(float start, float end, float t) {
    return start - (end - start) * t * (t - 2f);
  }

  public static float easeInOutQuad(float start, float end, float t) {
    var c = end - start;
    t *= 2f;
    if (t < 1f) return start + c / 2f * t * t;
    t -= 1f;
    return start - c / 2f * (t * (t - 2f) - 1f);
  }

  public static float easeInCubic(float start, float end, float t) {
    return start + (end - start) * t * t * t;
  }

  public static float easeOutCubic(float start, float end, float t) {
    t -= 1f;
    return start + (end - start) * (t * t * t + 1f);
  }

  public static float easeInOutCubic(float start, float end, float t) {
    var c = end - start;
    t *= 2f;
    if (t < 1f) return start + c / 2f * t * t * t;
    t -= 2f;
    return start + c / 2f * (t * t * t + 2f);
  }

  public static float easeInSine(float start, float end, float t) {
    var c = end - start;
    return start + c - c * MathF.Cos(t * MathF.PI / 2f);
  }

  public static float easeOutSine(float start, float end, float t) {
    return start + (end - start) * MathF.Sin(t * MathF.PI / 2f);
  }

  public static float easeInOutSine(float start, float end, float t) {
    return start - (end - start) / 2f * (MathF.Cos(MathF.PI * t) - 1f);
  }

  // The circular curves take the root of 1 - t², floored at 0 so that t a little past 0..1
  // (a frame's overshoot) gives the end value instead of NaN.
  public static float easeInCirc(float start, float end, float t) {
    return start - (end - start) * (Root(1f - t * t) - 1f);
  }

  public static float easeOutCirc(float start, float end, float t) {
    t -= 1f;
    return start + (end - start) * Root(1f - t * t);
  }

  public static float easeInOutCirc(float start, float end, float t) {
    var c = end - start;
    t *= 2f;
    if (t < 1f) return start - c / 2f * (Root(1f - t * t) - 1f);
    t -= 2f;
    return start + c / 2f * (Root(1f - t * t) + 1f);
  }

  private static float Root(float value) {
    return MathF.Sqrt(MathF.Max(0f, value));
  }
}
