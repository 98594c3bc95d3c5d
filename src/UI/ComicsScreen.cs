using System.Collections;
using UnityEngine;

/// <summary>
/// A comic: full-screen frames with captions.
/// </summary>
public class ComicsScreen : MonoBehaviour
{
	/// <summary>
	/// Shows the frame; ends when it is in place.
	/// </summary>
	public IEnumerator SwitchFrame(PPTextureBundle frame)
	{
		throw new System.NotImplementedException("shop and screens");
	}

	public Chat OpenChat()
	{
		return Chat.Create();
	}
}
