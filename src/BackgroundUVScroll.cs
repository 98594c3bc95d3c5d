/*
 * Scrolls a background's texture coordinates at a constant rate per second, wrapping each axis
 * into the 0 to 1 range.
 */
using PPTech;
using UnityEngine;

public class BackgroundUVScroll : MonoBehaviour {
  public PPBackgroundArea background;

  public Vector2 speed;

  void Update() {
    // Repeat wraps the offset, so 0.9 plus a 0.2 step becomes 0.1.
    background.uvArea.x = Mathf.Repeat(background.uvArea.x + Time.deltaTime * speed.x, 1);
    background.uvArea.y = Mathf.Repeat(background.uvArea.y + Time.deltaTime * speed.y, 1);
    background.UpdateUV();
  }
}
