/*
 * Destroys its game object once its particle system has no live particles left.
 */
using UnityEngine;

public class DestroyParticles : MonoBehaviour {
  public ParticleSystem particles;

  void Start() {
    if (!particles) {
      // Falls back to the particle system on this object; with neither, the object is never
      // destroyed.
      particles = particleSystem;
    }
  }

  void Update() {
    if (particles && !particles.IsAlive()) {
      Destroy(gameObject);
    }
  }
}
