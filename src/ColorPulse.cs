/*
 * Pulses a sprite's color back and forth between two colors over a set period, shaping each sweep
 * with a chosen easing curve.
 */
using PPTech;
using UnityEngine;

public class ColorPulse : MonoBehaviour {
  public PPSprite sprite;
  public Color startValue;
  public Color stopValue;
  public float period;
  public EasingType easing;

  private float _elapsed;
  private EasingFunc _easing;

  void Start() {
    // Looks up the easing function once, so changing the easing field later has no effect.
    _easing = Easings.easings[easing];
  }

  void Update() {
    _elapsed += Time.deltaTime;
    // PingPong runs up to period and back; with period 2 and 3 seconds elapsed it gives 1, so time
    // is 0.5.
    var time = Mathf.PingPong(_elapsed, period) / period;
    sprite.color = Color.Lerp(startValue, stopValue, _easing(0, 1, time));
  }
}
