// Stand-in for the maker's framework: buttons and the touch layer.
using System.Collections.Generic;
using UnityEngine;

public delegate void PPButtonTapDelegate(PPButtonBase button);

/// <summary>
/// A tappable area. There is no input device: the host and tests call SimulateTap, which does
/// what a finger lifted inside TouchArea would do.
/// </summary>
public class PPButtonBase : MonoBehaviour {
  /// <summary>Called with the button on each accepted tap. A plain field: callers assign and clear it.</summary>
  public PPButtonTapDelegate Tap;
  /// <summary>Hit rectangle in local space.</summary>
  public Rect TouchArea;
  /// <summary>While false, taps are ignored.</summary>
  public bool ShouldReceiveInput = true;
  /// <summary>While false, the button is shown disabled and taps are ignored.</summary>
  public bool IsEnabled = true;
  /// <summary>Free payloads for the tap handler.</summary>
  public GameObject ObjectReference;
  public Component ComponentReference;

  /// <summary>
  /// True when a tap would reach the button now: it receives input, is enabled, and its
  /// behaviour and object are active.
  /// </summary>
  public bool acceptsTap {
    get { return ShouldReceiveInput && IsEnabled && enabled && gameObject.activeInHierarchy; }
  }

  /// <summary>
  /// Taps the button: when it accepts taps, runs OnTapped and then the Tap delegate, and returns
  /// true; otherwise returns false and nothing happens.
  /// </summary>
  public bool SimulateTap() {
    if (!acceptsTap) return false;
    OnTapped();
    var tap = Tap;
    if (tap != null) tap(this);
    return true;
  }

  protected virtual void OnTapped() {
  }
}

/// <summary>
/// A plain button; works with no setup beyond TouchArea.
/// </summary>
public class PPButton : PPButtonBase {
}

/// <summary>
/// A button drawn with a sprite. `fireAction` reads true once after each accepted tap: the read
/// that returns true clears it, so a loop polling it sees one tap once.
/// </summary>
public class PPSpriteButton : PPButtonBase {
  private bool _fired;

  public bool fireAction {
    get {
      if (!_fired) return false;
      _fired = false;
      return true;
    }
  }

  protected override void OnTapped() {
    _fired = true;
  }
}

/// <summary>
/// The phase of a touch; only the lifted finger that the callers look for is here.
/// </summary>
public enum PPTouchState {
  Up
}

/// <summary>
/// One touch seen this frame.
/// </summary>
public class PPTouch {
  public PPTouchState State;

  public PPTouch(PPTouchState state) {
    State = state;
  }
}

/// <summary>
/// The touches of the current frame. Nothing fills it by itself: the host and tests add touches
/// to `Touches` and clear them when the frame they stand for has run.
/// </summary>
public class PPTouchLayer : MonoBehaviour {
  public List<PPTouch> Touches = new List<PPTouch>();
}
