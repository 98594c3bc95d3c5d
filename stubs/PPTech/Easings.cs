// Stand-in for the maker's framework: easing curves (the standard Penner formulas).
using System;
using System.Collections.Generic;

public enum EasingType {
  Linear,
  EaseOutQuad,
  EaseInOutQuad,
  EaseInCirc,
  EaseOutCirc
}

/// <summary>
/// A curve from start (t = 0) to end (t = 1).
/// </summary>
public delegate float EasingFunc(float start, float end, float t);

public static class Easings {
  public static readonly Dictionary<EasingType, EasingFunc> easings = new Dictionary<EasingType, EasingFunc> {
    { EasingType.Linear, linear },
    { EasingType.EaseOutQuad, easeOutQuad },
    { EasingType.EaseInOutQuad, easeInOutQuad },
    { EasingType.EaseInCirc, easeInCirc },
    { EasingType.EaseOutCirc, easeOutCirc },
  };

  public static float linear(float start, float end, float t) {
    return start + (end - start) * t;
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

  // The circular curves take the root of 1 - t², floored at 0 so that t a little past 0..1
  // (a frame's overshoot) gives the end value instead of NaN.
  public static float easeInCirc(float start, float end, float t) {
    return start - (end - start) * (Root(1f - t * t) - 1f);
  }

  public static float easeOutCirc(float start, float end, float t) {
    t -= 1f;
    return start + (end - start) * Root(1f - t * t);
  }

  private static float Root(float value) {
    return MathF.Sqrt(MathF.Max(0f, value));
  }
}
