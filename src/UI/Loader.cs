using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen shown between scenes.
/// </summary>
public class Loader : MonoBehaviour
{
	/// <summary>
	/// The loader shown now, or null.
	/// </summary>
	public static Loader current { get; private set; }

	/// <summary>
	/// Ends the loading of a scene; the loader stays shown until Hide.
	/// </summary>
	public static Loader FinishLoading()
	{
		return Show();
	}

	/// <summary>
	/// Ends the loading of the game's first scene: the languages load, and the loader stays shown
	/// over the next scene until Hide.
	/// </summary>
	public static Loader FinishLoadingMain()
	{
		Localization.Load();
		return Show();
	}

	/// <summary>
	/// Shows the loader and loads the scene.
	/// </summary>
	public static void LoadLevel(string scene)
	{
		Show();
		Application.LoadLevel(scene);
	}

	public IEnumerator Hide()
	{
		if (current == this)
			current = null;
		Destroy(gameObject);
		yield return null;
	}

	/// <summary>
	/// The loader shown now, or a new one; it survives scene loads.
	/// </summary>
	private static Loader Show()
	{
		if (!current)
		{
			current = new GameObject("Loader").AddComponent<Loader>();
			DontDestroyOnLoad(current.gameObject);
		}
		return current;
	}
}
