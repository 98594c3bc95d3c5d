using UnityEngine;

/// <summary>
/// A decoration or behaviour of a node that the story switches on and off; kept in the save.
/// </summary>
public class NodeScript : MonoBehaviour
{
	private bool _isEnabled;

	public virtual bool isEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}
}
