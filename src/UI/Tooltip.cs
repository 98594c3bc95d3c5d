using UnityEngine;

/// <summary>
/// A small info window.
/// </summary>
public class Tooltip : MonoBehaviour
{
	public void Close()
	{
		Destroy(gameObject);
	}
}
