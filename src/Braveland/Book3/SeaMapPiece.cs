/*
 * A map piece tied to two saved flags: variable marks it unlocked and animatedVariable marks the
 * unlock as already shown. Configure shows the unlocked sprite at once when both are set. When the
 * piece is unlocked but not yet shown, Animate sets the shown flag, stores the save and returns a
 * coroutine that cross-fades from the old sprite to the unlocked one; otherwise it returns null.
 */
using System.Collections;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
  public class SeaMapPiece : MonoBehaviour
  {
    public string variable;
    public string animatedVariable;
    public PPSprite sprite;

    [PPSpriteProperty("@sprite")]
    public string unlockedSprite;

    public void Configure()
    {
      var data = Braveland.GameData.Save.Current.Variables.Data;

      if (data.Bool(variable) && data.Bool(animatedVariable))
        sprite.Play(unlockedSprite);
    }

    public IEnumerator Animate()
    {
      var data = Braveland.GameData.Save.Current.Variables.Data;

      if (data.Bool(variable) && !data.Bool(animatedVariable))
      {
        data[animatedVariable] = true;

        Braveland.GameData.Save.Current.Store();

        return AnimateCoroutine();
      }

      // Callers must handle null, which means there is nothing to animate.
      return null;
    }

    private IEnumerator AnimateCoroutine()
    {
      var pos = transform.position;

      // Offsets the overlay 0.5 in z from the piece so the two sprites sit on separate depths.
      pos.z -= 0.5f;

      var overlay = new GameObject("Overlay");

      overlay.transform.position = pos;
      overlay.transform.parent = transform;
      overlay.layer = gameObject.layer;

      var overlaySprite = overlay.AddComponent<PPSprite>();

      overlaySprite.spriteBundle = sprite.spriteBundle;
      overlaySprite.startSprite = sprite.startSprite;

      sprite.opacity = 0f;
      sprite.Play(unlockedSprite);

      const float AnimationDuration = 0.5f;

      var time = 0f;
      // Over 0.5 seconds, t rises from 0 toward 1 while the overlay fades out and the unlocked
      // sprite fades in.
      while (time < AnimationDuration)
      {
        yield return null;

        time += Time.deltaTime;
        var t = time / AnimationDuration;

        overlaySprite.opacity = 1f - t;
        sprite.opacity = t;
      }

      Destroy(overlay);

      // The last frame's t can pass 1, so opacity is pinned to exactly 1.
      sprite.opacity = 1f;
    }
  }
}
