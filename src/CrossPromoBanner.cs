/*
 * Builds one cross-promotion banner from a JSON object and supplies a material for its image on
 * demand. The constructor picks the retina image on retina displays, and the HD link list and app
 * id on an iPad iOS player. Any of these that come out null fall back to the plain keys. The
 * material is created on first request, retained for each caller, and dropped from the cache when
 * the graphics system frees it.
 */
using System;
using LitJson;
using PPTech;
using UnityEngine;

public class CrossPromoBanner : IPPMaterialFactory {
  public CrossPromoBanner(JObject data) {
    this.id = data.String("id");
    if (AutoSingletonBehaviour<PPGraphicsCore>.current.isRetina) {
      image = data.String("imageRetina");
    }
    // A retina entry that is missing leaves image null, so the plain image is used.
    if (image == null) {
      image = data.String("image");
    }
    if (Application.platform == RuntimePlatform.IPhonePlayer &&
        SystemInfo.deviceModel.StartsWith("iPad")) {
      var urls = data.Array("urlsHD");
      if (urls != null) {
        this.urls = new string[urls.Count];
        for (var i = 0; i < urls.Count; ++i) {
          this.urls[i] = urls.String(i);
        }
      }
      this.appId = data.String("appIdHD");
    }
    // Plain links are used when the HD list is absent or the device is not an iPad.
    if (this.urls == null) {
      JArray urls = data.Array("urls");
      if (urls != null) {
        this.urls = new string[urls.Count];
        for (var i = 0; i < urls.Count; ++i) {
          this.urls[i] = urls.String(i);
        }
      }
    }
    if (appId == null) {
      appId = data.String("appId");
    }
  }
  public string id { get; private set; }
  public string image { get; private set; }
  public string[] urls { get; private set; }
  public string appId { get; private set; }
  public bool hasMaterial {
    get {
      return _material != null;
    }
  }

  private PPMaterial _material;

  void IPPMaterialFactory.FreeMaterial(PPMaterial material) {
    // Only the material this banner created is cleared, so the next AcquireMaterial builds a fresh
    // one.
    if (_material == material) _material = null;
  }

  public PPMaterial AcquireMaterial(Material material) {
    if (_material == null) {
      // A banner with no image yields no material, and nothing is cached.
      if (string.IsNullOrEmpty(image)) {
        return null;
      }
      _material = new PPMaterial(this,
                                 material ? new Material(material)
                                      : new Material(AutoSingletonBehaviour<PPGraphicsCore>.current.configuration.GetDefaultMaterial()),
                                 image, PPTextureStorage.Image);
    }
    return _material.Retain();
  }
}
