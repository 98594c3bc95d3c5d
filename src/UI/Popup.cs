using UnityEngine;

/// <summary>
/// A modal window. Popups count themselves while open and are destroyed when closed, so callers
/// wait with `while (popup) yield return null;`.
/// </summary>
public class Popup : MonoBehaviour
{
	/// <summary>
	/// Children chain their opacity to this controller.
	/// </summary>
	public PPOpacityController opacityController;
	public PPTouchLayer touchLayer;

	/// <summary>
	/// The number of popups open now.
	/// </summary>
	public static int popupsCount { get; protected set; }

	/// <summary>
	/// Fully shown.
	/// </summary>
	public bool isVisible { get; protected set; }

	/// <summary>
	/// Closes the popup; button is the one tapped, or null.
	/// </summary>
	public void Close(PPButtonBase button)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Builds the content.
	/// </summary>
	protected virtual void OnConfigure()
	{
	}

	/// <summary>
	/// The popup has opened.
	/// </summary>
	protected virtual void OnOpen()
	{
	}

	/// <summary>
	/// The popup is fully shown; input can start.
	/// </summary>
	protected virtual void OnAppear()
	{
	}

	/// <summary>
	/// The popup is closing.
	/// </summary>
	protected virtual void OnClose()
	{
	}
}
