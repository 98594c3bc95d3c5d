/*
 * Shows or hides a set of objects each time the button on this object is tapped, starting hidden
 * when disabled is set.
 */
using UnityEngine;

public class Disabler : MonoBehaviour {
  public GameObject[] disables;
  public bool disabled;

  void Start() {
    if (disabled) {
      foreach (var item in disables) {
        item.SetActive(false);
      }
    }
    // Needs a PPButton on the same object, since its Tap is assigned without a null check.
    GetComponent<PPButton>().Tap = OnTap;
  }

  void OnTap(PPButtonBase button) {
    // Each tap flips the flag and sets every object's active state to match.
    disabled = !disabled;
    foreach (var item in disables) {
      item.SetActive(!disabled);
    }
  }
}
