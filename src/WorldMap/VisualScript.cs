/// <summary>
/// A node script that shows a visual.
/// </summary>
public class VisualScript : NodeScript
{
	public PPOpacityController visual;

	/// <summary>
	/// The visual is shown through its opacity, so the story can fade it in while the script is
	/// still disabled.
	/// </summary>
	public override void Refresh()
	{
		visual.opacity = isEnabled ? 1f : 0f;
	}
}
