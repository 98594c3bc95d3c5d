using UnityEngine;

/// <summary>
/// The screen that loads a book: languages, products and the save.
/// </summary>
public class LoaderBookScreen : MonoBehaviour
{
	protected virtual void Awake()
	{
		throw new System.NotImplementedException("shop and screens");
	}
}
