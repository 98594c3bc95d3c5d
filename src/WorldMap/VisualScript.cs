/// <summary>
/// A node script that shows a visual.
/// </summary>
public class VisualScript : NodeScript
{
	public PPOpacityController visual;
}
