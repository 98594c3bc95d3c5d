using UnityEngine;

/// <summary>
/// The loading screen of the game's start.
/// </summary>
public class LoaderMain : MonoBehaviour
{
	public Camera camera;
	public PPBackgroundArea background;

	private float _size;

	/// <summary>
	/// Fits the background to a camera of that orthographic size.
	/// </summary>
	protected virtual void ConfigureBackground(float newSize)
	{
	}

	/// <summary>
	/// Fits the background again whenever the camera's size changes, the first frame included.
	/// </summary>
	private void Update()
	{
		if (camera.orthographicSize != _size)
		{
			_size = camera.orthographicSize;
			ConfigureBackground(_size);
			background.UpdateUV();
		}
	}
}
