// Stand-in for the maker's framework: opacity chain, sprites, text meshes and the sprite-name attribute.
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
  private const int MaxChain = 64;

  private float _opacity = 1f;
  private PPOpacityController _opacityController;

  public float opacity {
    get { return _opacity; }
    set { _opacity = value; }
  }

  public PPOpacityController opacityController {
    get { return _opacityController != null ? _opacityController : FindFrom(transform.parent); }
    set { _opacityController = value; }
  }

  /// <summary>
  /// Own opacity (clamped to 0..1) times the parent chain's.
  /// </summary>
  public float effectiveOpacity {
    get { return Chain(this); }
  }

  /// <summary>
  /// The nearest controller on the given transform or one of its ancestors.
  /// </summary>
  public static PPOpacityController FindFrom(Transform start) {
    for (var t = start; t != null; t = t.parent) {
      var controller = t.GetComponent<PPOpacityController>();
      if (controller != null) return controller;
    }
    return null;
  }

  /// <summary>
  /// The product of the clamped opacities along the chain; a depth limit guards against loops.
  /// </summary>
  internal static float Chain(PPOpacityController controller) {
    var result = 1f;
    for (var i = 0; i < MaxChain && controller != null; i++) {
      result *= Mathf.Clamp01(controller._opacity);
      controller = controller.opacityController;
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
  /// <summary>Size of every sprite in local units (the stand-in has no atlas).</summary>
  public Vector2 spriteSize = Vector2.one;
  /// <summary>The material drawn when nothing is pushed.</summary>
  public Material material;

  private float _opacity = 1f;
  private string _currentSprite;
  private PPOpacityController _opacityController;
  private List<Material> _materials;

  public float opacity {
    get { return _opacity; }
    set { _opacity = value; }
  }

  /// <summary>
  /// The controller this sprite follows: the one set here, or else the nearest on its own object
  /// or an ancestor.
  /// </summary>
  public PPOpacityController opacityController {
    get { return _opacityController != null ? _opacityController : PPOpacityController.FindFrom(transform); }
    set { _opacityController = value; }
  }

  /// <summary>
  /// Own opacity (clamped to 0..1) times the controller chain's.
  /// </summary>
  public float effectiveOpacity {
    get { return Mathf.Clamp01(_opacity) * PPOpacityController.Chain(opacityController); }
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
  /// The sprite's area in local units: spriteSize times scale, centred on the origin.
  /// </summary>
  public Rect GetSpriteArea() {
    var w = spriteSize.x * scale.x;
    var h = spriteSize.y * scale.y;
    return new Rect(-0.5f * w, -0.5f * h, w, h);
  }

  /// <summary>
  /// The top of the material stack, or `material` when the stack is empty.
  /// </summary>
  public Material currentMaterial {
    get { return _materials != null && _materials.Count > 0 ? _materials[_materials.Count - 1] : material; }
  }

  public int pushedMaterialCount {
    get { return _materials == null ? 0 : _materials.Count; }
  }

  /// <summary>
  /// Draws with `pushed` until the matching PopMaterial. `keepTexture` is taken for the callers'
  /// signature; the stand-in has no textures.
  /// </summary>
  public void PushMaterial(Material pushed, bool keepTexture) {
    if (_materials == null) _materials = new List<Material>();
    _materials.Add(pushed);
  }

  public void PopMaterial() {
    if (_materials != null && _materials.Count > 0) _materials.RemoveAt(_materials.Count - 1);
  }
}

/// <summary>
/// A sprite with parts of its area cut away (fractions of the width or height, 0..1).
/// </summary>
public class CroppedSprite : PPSprite {
  [System.Serializable]
  public struct CropFactors {
    public float left;
    public float right;
    public float top;
    public float bottom;
  }

  private CropFactors _cropFactors;

  public CropFactors cropFactors {
    get { return _cropFactors; }
  }

  public void SetCropFactors(CropFactors factors) {
    _cropFactors = factors;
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
/// A text label: keeps its text, colour and opacity.
/// </summary>
public class PPTextLabel : MonoBehaviour {
  public string text;
  public Color color = Color.white;
  public float opacity = 1f;
}

/// <summary>
/// Marks a string field as a sprite name. `source` names where the bundle comes from, e.g.
/// "@sprite" for the sibling field `sprite`. Data only.
/// </summary>
public class PPSpritePropertyAttribute : PropertyAttribute {
  public PPSpritePropertyAttribute() {
  }

  public PPSpritePropertyAttribute(string source) {
    this.source = source;
  }

  public string source { get; private set; }
}
