/*
 * A component holding a release flag that can destroy its own game object.
 */
using UnityEngine;

namespace Braveland.Book3
{
  public class SeaEventIndicator : MonoBehaviour
  {
    public bool release = false;

    public void DestroyGameObject()
    {
      Destroy(gameObject);
    }
  }
}
