using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A modal window. Popups count themselves while open and are destroyed when closed, so callers
/// wait with `while (popup) yield return null;`.
/// </summary>
public class Popup : MonoBehaviour
{
	private static readonly List<Popup> _open = new List<Popup>();

	/// <summary>
	/// Children chain their opacity to this controller.
	/// </summary>
	public PPOpacityController opacityController;
	public PPTouchLayer touchLayer;

	/// <summary>
	/// The number of popups open now.
	/// </summary>
	public static int popupsCount
	{
		get
		{
			_open.RemoveAll(p => !p);
			return _open.Count;
		}
	}

	/// <summary>
	/// The popup opened last that is still open, or null.
	/// </summary>
	public static Popup top
	{
		get
		{
			return popupsCount > 0 ? _open[_open.Count - 1] : null;
		}
	}

	/// <summary>
	/// Fully shown.
	/// </summary>
	public bool isVisible { get; protected set; }

	/// <summary>
	/// Makes a popup in code at depth z; AddButton gives it named buttons.
	/// </summary>
	protected static T Create<T>(float z) where T : Popup
	{
		var popup = new GameObject(typeof(T).Name).AddComponent<T>();
		popup.transform.position = new Vector3(0f, 0f, z);
		return popup;
	}

	protected PPButton AddButton(string name, PPButtonTapDelegate onTap)
	{
		var button = new GameObject(name).AddComponent<PPButton>();
		button.transform.parent = transform;
		button.Tap = onTap;
		return button;
	}

	private void Start()
	{
		_open.Add(this);
		OnConfigure();
		OnOpen();
		isVisible = true;
		OnAppear();
	}

	/// <summary>
	/// Closes the popup; button is the one tapped, or null.
	/// </summary>
	public void Close(PPButtonBase button)
	{
		if (!isVisible)
			return;
		isVisible = false;
		OnClose();
		_open.Remove(this);
		Destroy(gameObject);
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
