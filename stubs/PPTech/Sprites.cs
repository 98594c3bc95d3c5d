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
/// An opacity multiplier for its object's hierarchy; keeps its own opacity and the parent
/// controller it was given (the stand-in draws nothing, so neither is applied).
/// </summary>
public class PPOpacityController : MonoBehaviour, IPPOpaque {
  public float opacity { get; set; } = 1f;

  public PPOpacityController opacityController { get; set; }
}

/// <summary>
/// A sprite from a bundle. Keeps the name that Play set (null means the start sprite), its
/// opacity, the controller it was given, colour, scale and a material stack.
/// </summary>
public class PPSprite : MonoBehaviour, IPPOpaque {
  public PPSpriteBundle spriteBundle;
  public string startSprite;
  public Color color = Color.white;
  public Vector2 scale = Vector2.one;

  private string _currentSprite;
  private List<Material> _materials = new List<Material>();

  public float opacity { get; set; } = 1f;

  public PPOpacityController opacityController { get; set; }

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
