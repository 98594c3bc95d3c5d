// Stand-in for the maker's framework: opacity controllers, sprites, text meshes and the sprite-name attribute.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything that can fade. `opacity` is the object's own value, as the caller last set it.
/// </summary>
public interface IPPOpaque {
  float opacity { get; set; }
}

/// <summary>
/// An opacity multiplier for its object's hierarchy. Its parent link is the controller set
/// through `opacityController`, or else the nearest controller on an ancestor object.
/// </summary>
public class PPOpacityController : MonoBehaviour, IPPOpaque {
  private PPOpacityController _parent;

  public float opacity { get; set; } = 1f;

  public PPOpacityController opacityController {
    get { return _parent ? _parent : Nearest(transform.parent); }
    set { _parent = value; }
  }

  /// <summary>
  /// Own opacity (clamped to 0..1) times the parent chain's.
  /// </summary>
  public float effectiveOpacity {
    get { return Chain(this, 1f); }
  }

  /// <summary>
  /// The nearest controller on the given transform or one of its ancestors.
  /// </summary>
  public static PPOpacityController Nearest(Transform t) {
    for (; t != null; t = t.parent) {
      var controller = t.GetComponent<PPOpacityController>();
      if (controller) return controller;
    }
    return null;
  }

  internal static float Chain(PPOpacityController controller, float opacity) {
    var result = Mathf.Clamp01(opacity);
    for (; controller; controller = controller.opacityController) {
      result *= Mathf.Clamp01(controller.opacity);
    }
    return result;
  }
}

/// <summary>
/// A sprite from a bundle. Keeps the name that Play set (null means the start sprite), its own
/// opacity, colour, scale and a material stack; the controller chain scales its opacity.
/// </summary>
public class PPSprite : MonoBehaviour, IPPOpaque {
  public PPSpriteBundle spriteBundle;
  public string startSprite;
  public Color color = Color.white;
  public Vector2 scale = Vector2.one;

  private string _currentSprite;
  private List<Material> _materials = new List<Material>();

  private PPOpacityController _controller;

  public float opacity { get; set; } = 1f;

  /// <summary>
  /// The controller this sprite follows: the one set here, or else the nearest on its own object
  /// or an ancestor.
  /// </summary>
  public PPOpacityController opacityController {
    get { return _controller ? _controller : PPOpacityController.Nearest(transform); }
    set { _controller = value; }
  }

  /// <summary>
  /// Own opacity (clamped to 0..1) times the controller chain's.
  /// </summary>
  public float effectiveOpacity {
    get { return PPOpacityController.Chain(opacityController, opacity); }
  }

  /// <summary>
  /// The sprite shown: the name last passed to Play, or startSprite before any Play or after
  /// Play(null).
  /// </summary>
  public string currentSprite {
    get { return _currentSprite ?? startSprite; }
  }

  public void Play(string spriteName) {
    _currentSprite = spriteName;
  }

  /// <summary>
  /// The sprite's area in local units: every sprite is one unit square (the stand-in has no
  /// atlas), times scale, centred on the origin.
  /// </summary>
  public Rect GetSpriteArea() {
    return new Rect(-0.5f * scale.x, -0.5f * scale.y, scale.x, scale.y);
  }

  public int pushedMaterialCount {
    get { return _materials.Count; }
  }

  /// <summary>
  /// Draws with `pushed` until the matching PopMaterial. `keepTexture` is taken for the callers'
  /// signature; the stand-in has no textures.
  /// </summary>
  public void PushMaterial(Material pushed, bool keepTexture) {
    _materials.Add(pushed);
  }

  public void PopMaterial() {
    _materials.RemoveAt(_materials.Count - 1);
  }
}

/// <summary>
/// A sprite with part of its area cut away (a fraction of the height, 0..1, from the bottom).
/// </summary>
public class CroppedSprite : PPSprite {
  [System.Serializable]
  public struct CropFactors {
    public float bottom;
  }

  public CropFactors cropFactors { get; private set; }

  public void SetCropFactors(CropFactors factors) {
    cropFactors = factors;
  }
}

/// <summary>
/// A text mesh: keeps its text, colour and opacity.
/// </summary>
public class PPTextMesh : MonoBehaviour {
  public string text;
  public Color color = Color.white;
  public float opacity = 1f;
}

/// <summary>
/// A text label: keeps its text.
/// </summary>
public class PPTextLabel : MonoBehaviour {
  public string text;
}

/// <summary>
/// Marks a string field as a sprite name; `source` names where the bundle comes from, e.g.
/// "@sprite" for the sibling field `sprite`. For the editor only: nothing reads it.
/// </summary>
public class PPSpritePropertyAttribute : PropertyAttribute {
  public PPSpritePropertyAttribute(string source = null) {
  }
}
