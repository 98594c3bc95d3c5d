using LitJson;
using UnityEngine;

/// <summary>
/// A node, event or script of a map: whether it is enabled, and its config. Once the map has
/// restored it, both live in the map's entry of the save, so a Store keeps every change.
/// </summary>
public class WorldMapElement : MonoBehaviour
{
	private bool _isEnabled;

	[System.NonSerialized]
	private JObject _state = new JObject();

	/// <summary>
	/// Kept in the save.
	/// </summary>
	public virtual bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			_state["isEnabled"] = value;
		}
	}

	/// <summary>
	/// The saved state, to read.
	/// </summary>
	public JObject config
	{
		get { return Child(_state, "config"); }
	}

	/// <summary>
	/// The saved state, to write.
	/// </summary>
	public JObject configW
	{
		get { return config; }
	}

	/// <summary>
	/// Takes state (the element's entry in the save) as its own: the saved isEnabled when there
	/// is one, else the entry keeps the current value.
	/// </summary>
	public void Restore(JObject state)
	{
		if (state.ContainsKey("isEnabled"))
			_isEnabled = state.Bool("isEnabled");
		_state = state;
		_state["isEnabled"] = _isEnabled;
	}

	/// <summary>
	/// The object under key, made and stored when missing.
	/// </summary>
	public static JObject Child(JObject parent, string key)
	{
		var child = parent.Object(key);
		if (child == null)
		{
			child = new JObject();
			parent[key] = child;
		}
		return child;
	}
}
