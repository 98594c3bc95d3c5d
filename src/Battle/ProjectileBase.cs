using UnityEngine;

/// <summary>
/// A visual object an action shows and hides on the field.
/// </summary>
public abstract class ProjectileBase : MonoBehaviour
{
	/// <summary>A hide (fade-out) is still running.</summary>
	public abstract bool isHiding { get; }

	public abstract void Show();

	public abstract void Hide();
}
