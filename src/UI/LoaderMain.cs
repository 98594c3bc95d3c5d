using UnityEngine;

/// <summary>
/// The loading screen of the game's start.
/// </summary>
public class LoaderMain : MonoBehaviour
{
	public Camera camera;
	public PPBackgroundArea background;

	/// <summary>
	/// Fits the background to a camera of that orthographic size.
	/// </summary>
	protected virtual void ConfigureBackground(float newSize)
	{
	}
}
