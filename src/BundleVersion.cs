using UnityEngine;

/// <summary>
/// Script to set the version
/// </summary>
public class BundleVersion : MonoBehaviour
{
    public PPTextMesh textMesh;

    private void Start()
    {
        string version = RalteNex.PlatformUtilities.GetVersion();
        // A null or empty platform version falls back to the fixed default.
        textMesh.text = string.IsNullOrEmpty(version) ? "1.0.1.6" : version;
    }

}
