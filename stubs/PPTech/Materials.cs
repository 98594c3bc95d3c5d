// Stand-in for the maker's framework: reference-counted materials, texture bundles, the graphics core and the background area.
using UnityEngine;

public enum PPTextureStorage {
  /// <summary>A texture shipped with the game.</summary>
  Resource,
  /// <summary>An image file, local or at a URL.</summary>
  Image
}

/// <summary>
/// Whoever made a PPMaterial; told when its last reference is released.
/// </summary>
public interface IPPMaterialFactory {
  void FreeMaterial(PPMaterial material);
}

/// <summary>
/// A material shared by reference count. It starts with no references; Retain adds one, Release
/// drops one, and the last Release calls the owner's FreeMaterial. The image and storage are
/// taken for the callers' signature; the stand-in loads no textures.
/// </summary>
public class PPMaterial {
  private readonly IPPMaterialFactory _owner;

  public PPMaterial(IPPMaterialFactory owner, Material material, string image, PPTextureStorage storage) {
    _owner = owner;
    this.material = material;
  }

  public Material material { get; }

  public int referenceCount { get; private set; }

  public PPMaterial Retain() {
    referenceCount++;
    return this;
  }

  public void Release() {
    if (--referenceCount == 0) _owner.FreeMaterial(this);
  }
}

/// <summary>
/// A texture asset. AcquireMaterial makes one shared material for it (a copy of the default
/// material) and returns a retained reference; the last Release forgets it.
/// </summary>
public class PPTextureBundleBase : Object, IPPMaterialFactory {
  public string image;

  private PPMaterial _material;

  public PPMaterial AcquireMaterial() {
    if (_material == null) {
      var source = PPGraphicsCore.current.configuration.GetDefaultMaterial();
      _material = new PPMaterial(this, new Material(source), image, PPTextureStorage.Resource);
    }
    return _material.Retain();
  }

  void IPPMaterialFactory.FreeMaterial(PPMaterial material) {
    if (_material == material) _material = null;
  }
}

/// <summary>A full-screen texture.</summary>
public class PPTextureBundle : PPTextureBundleBase {
}

/// <summary>A sprite atlas.</summary>
public class PPSpriteBundle : PPTextureBundleBase {
}

/// <summary>
/// Texture loading for the whole run; the stand-in loads nothing, so it is never loading.
/// </summary>
public class PPTextureManager : GlobalSingletonBehaviour<PPTextureManager> {
  public bool isLoading {
    get { return false; }
  }
}

/// <summary>
/// Graphics settings: the default sprite material, made on first use.
/// </summary>
public class PPGraphicsConfiguration {
  private Material _defaultMaterial;

  public Material GetDefaultMaterial() {
    if (!_defaultMaterial) _defaultMaterial = new Material("PP/Sprite");
    return _defaultMaterial;
  }
}

/// <summary>
/// The graphics singleton of the scene: the main camera (created on first use), whether the
/// screen is high-DPI, and the configuration.
/// </summary>
public class PPGraphicsCore : AutoSingletonBehaviour<PPGraphicsCore> {
  public bool isRetina;

  private Camera _camera;

  public Camera camera {
    get {
      if (!_camera) {
        var go = new GameObject("Camera");
        go.transform.parent = transform;
        _camera = go.AddComponent<Camera>();
      }
      return _camera;
    }
  }

  public PPGraphicsConfiguration configuration { get; } = new PPGraphicsConfiguration();
}

/// <summary>
/// A background drawn over `backgroundSize` world units, showing the `uvArea` part (0..1) of a
/// texture of `size` pixels. UpdateUV, and enabling the component, apply uvArea: `appliedUVArea`
/// is what is drawn.
/// </summary>
public class PPBackgroundArea : MonoBehaviour {
  public Rect uvArea = new Rect(0f, 0f, 1f, 1f);
  public Vector2 size = Vector2.one;
  public Vector2 backgroundSize = Vector2.one;

  public Rect appliedUVArea { get; private set; }

  protected virtual void OnEnable() {
    UpdateUV();
  }

  public void UpdateUV() {
    appliedUVArea = uvArea;
  }
}
