using UnityEngine;

/// <summary>
/// The tooltip of a skill, with its learn button.
/// </summary>
public class SkillTooltip : Tooltip
{
	public string title;
	public string text;
	public string message;
	public int cost;
	public PPButtonBase button;

	private void Start()
	{
		Debug.Log(title + ": " + text + " [" + cost + "] " + message);
	}
}
