/*
 * Makes an island clickable. Awake reuses or adds a button, and when a sprite is set it moves the
 * object to the sprite's x and y while keeping its own z, then sizes the touch area to the sprite.
 */
using UnityEngine;

namespace Braveland.Book3
{
  public class SeaIsland : MonoBehaviour
  {
    public PPSprite sprite;
    public SeaNode port;
    public string startNode;

    [System.NonSerialized]
    public PPButtonBase button;

    private void Awake()
    {
      button = gameObject.GetComponent<PPButtonBase>();

      if (!button)
        button = gameObject.AddComponent<PPButton>();

      if (sprite)
      {
        var t = transform;
        var v = sprite.transform.position;

        v.z = t.position.z;
        t.position = v;

        button.TouchArea = sprite.GetSpriteArea();
      }
    }
  }
}
