using System.Collections;
using UnityEngine;

/// <summary>
/// Runs as its own scene: ChangeResolution loads it, Start applies the stored request and then
/// reloads the caller.
/// </summary>
public class ChangeResolutionScreen : MonoBehaviour {
    const string SceneName = "change_resolution";
    const string WidthKey = "VideoOptions.PrevScreenWidth";
    const string HeightKey = "VideoOptions.PrevScreenHeight";
    const string FullScreenKey = "VideoOptions.PrevFullScreen";
    const string ConfirmedKey = "VideoOptions.Confirmed";

    static int _width;
    static int _height;
    static bool _fullScreen;
    static int _level;

    public static bool shouldConfirm {
        // Defaults to 1, so a missing key means nothing is pending; only an explicit 0 requires
        // confirmation.
        get { return PlayerPrefs.GetInt(ConfirmedKey, 1) == 0; }
    }

    /// <summary>
    /// Conditional on UNITY_STANDALONE, so calls compile away on other platforms.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_STANDALONE")]
    public static void ConfigureResolution () {
    }

    public static void ChangeResolution (int width, int height, bool fullScreen) {
        _width = width;
        _height = height;
        _fullScreen = fullScreen;
        // Statics survive the scene load; the level index is saved so Start can return to the
        // caller.
        _level = Application.loadedLevel;
        Application.LoadLevel(SceneName);
    }

    public static void Confirm () {
        PlayerPrefs.SetInt(ConfirmedKey, 1);
        PlayerPrefs.Save();
    }

    public static void Revert () {
        // Marked confirmed before switching back, so the restored setting never asks for
        // confirmation again.
        PlayerPrefs.SetInt(ConfirmedKey, 1);
        ChangeResolution(
            PlayerPrefs.GetInt(WidthKey),
            PlayerPrefs.GetInt(HeightKey),
            PlayerPrefs.GetInt(FullScreenKey) != 0
        );
    }

    IEnumerator Start () {
        // HACK: Wait one frame before changing resolution
        // to give Unity a chance to properly initialize.
        yield return null;

        // Current screen resolution.
        Resolution cur = Screen.currentResolution;

        // Resolution requested through ChangeResolution.
        if (_width != 0 && _height != 0) {

            // Only if we really are changing resolution...
            if (cur.width != _width || cur.height != _height ||
                    Screen.fullScreen != _fullScreen) {

                // If we're changing to the current pending setting
                // then this is a revert, so just confirm.
                if (_width == PlayerPrefs.GetInt(WidthKey) &&
                        _height == PlayerPrefs.GetInt(HeightKey) &&
                        _fullScreen == (PlayerPrefs.GetInt(FullScreenKey) != 0)) {
                    PlayerPrefs.SetInt(ConfirmedKey, 1);
                } else {
                    // Remember where we were.
                    PlayerPrefs.SetInt(WidthKey, cur.width);
                    PlayerPrefs.SetInt(HeightKey, cur.height);
                    PlayerPrefs.SetInt(FullScreenKey,
                        Screen.fullScreen ? 1 : 0);

                    // Flag unconfirmed resolution change.
                    PlayerPrefs.SetInt(ConfirmedKey, 0);
                }

                // Saved before switching, so the previous setting and pending flag persist if the
                // new mode fails.
                PlayerPrefs.Save();

                // Set desired resolution.
                Screen.SetResolution(_width, _height,
                    _fullScreen, cur.refreshRate);

                // Wait an extra frame to let this settle.
                yield return null;
            }
        }

        // Back to the previous level.
        Application.LoadLevel(_level);
    }
}
