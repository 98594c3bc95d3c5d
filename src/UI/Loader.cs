using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen shown between scenes.
/// </summary>
public class Loader : MonoBehaviour
{
	/// <summary>
	/// Ends the loading of a scene; the loader stays shown until Hide.
	/// </summary>
	public static Loader FinishLoading()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// Ends the loading of the game's first scene.
	/// </summary>
	public static Loader FinishLoadingMain()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// Shows the loader and loads the scene.
	/// </summary>
	public static void LoadLevel(string scene)
	{
		throw new System.NotImplementedException("shop and screens");
	}

	public IEnumerator Hide()
	{
		throw new System.NotImplementedException("shop and screens");
	}
}
