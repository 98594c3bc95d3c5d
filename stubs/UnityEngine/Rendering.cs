// Stand-in for the Unity engine: materials, meshes, renderers, camera, animator and particles (no drawing).
using System;
using System.Text;

namespace UnityEngine {
  public class Material : Object {
    public Material(string name) { _name = name; }

    public Material(Material source) { _name = source._name; }
  }

  public sealed class Mesh : Object {
    Vector3[] _vertices = new Vector3[0];

    // Reads and writes copies.
    public Vector3[] vertices {
      get { return (Vector3[])_vertices.Clone(); }
      set { _vertices = (Vector3[])value.Clone(); }
    }

    // There is no GPU to upload to.
    public void UploadMeshData(bool markNoLongerReadable) { }
  }

  public class SkinnedMeshRenderer : Component {
    public Mesh sharedMesh { get; set; }

    public Material sharedMaterial { get; set; }
  }

  public class Camera : Behaviour {
    float? _aspect;

    // The screen's width / height unless set.
    public float aspect {
      get { return _aspect ?? (float)Screen.currentResolution.width / Screen.currentResolution.height; }
      set { _aspect = value; }
    }

    public float orthographicSize { get; set; } = 5f;
  }

  public struct AnimatorStateInfo {
    internal AnimatorStateInfo(int hash) { nameHash = hash; }

    public int nameHash { get; }
  }

  // Play(state) enters "Base.<state>"; after one second of its updates the state becomes "Base.End".
  public class Animator : Behaviour {
    string _state = "Base.Entry";
    float _stateTime;

    public static int StringToHash(string name) {
      uint hash = 2166136261;
      foreach (var b in Encoding.UTF8.GetBytes(name)) hash = (hash ^ b) * 16777619;
      return (int)hash;
    }

    public void Play(string stateName) {
      _state = "Base." + stateName;
      _stateTime = 0f;
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(StringToHash(_state)); }

    void Update() {
      if (_state == "Base.Entry" || _state == "Base.End") return;
      _stateTime += Time.deltaTime;
      if (_stateTime >= 1f - 1e-4f) _state = "Base.End";
    }
  }

  // Alive for duration seconds of its updates after Play; plays on Awake.
  public class ParticleSystem : Component {
    public float duration = 5f;
    bool _playing;
    float _time;

    public void Play() {
      _playing = true;
      _time = 0f;
    }

    public bool IsAlive() { return _playing && _time < duration; }

    void Awake() { Play(); }

    void Update() {
      if (_playing) _time += Time.deltaTime;
    }
  }
}
