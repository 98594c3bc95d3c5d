using System.Collections;
using UnityEngine;

/// <summary>
/// A comic: full-screen frames with captions.
/// </summary>
public class ComicsScreen : MonoBehaviour
{
	/// <summary>
	/// The frame shown now, or null.
	/// </summary>
	public PPTextureBundle frame { get; private set; }

	private PPMaterial _material;

	/// <summary>
	/// Shows the frame; ends when it is in place. The frame's material is held while it is shown.
	/// </summary>
	public IEnumerator SwitchFrame(PPTextureBundle frame)
	{
		var material = frame.AcquireMaterial();
		while (PPTextureManager.current.isLoading)
			yield return null;
		ReleaseFrame();
		_material = material;
		this.frame = frame;
	}

	public Chat OpenChat()
	{
		return Chat.Create();
	}

	private void OnDestroy()
	{
		ReleaseFrame();
	}

	private void ReleaseFrame()
	{
		if (_material != null)
			_material.Release();
		_material = null;
	}
}
