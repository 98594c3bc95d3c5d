using UnityEngine;

/// <summary>
/// A creature's battle object: its metadata, base attributes, actions and visuals.
/// </summary>
public class Creature : MonoBehaviour
{
	public CreatureMetadata metadata;
	/// <summary>Base attributes; skills and the hero set-up change them in place.</summary>
	public CreatureAttributes attributes = new CreatureAttributes();
	public CreatureAction defaultAction;
	public CreatureAction[] specialActions;
	public bool isShooter;
	public PPSprite sprite;
	/// <summary>Controls the whole creature's opacity; may be null.</summary>
	public PPOpacityController opacityController;
	/// <summary>Height used for indicators above the tile.</summary>
	public float visualHeight;
	/// <summary>The stack owning this creature; null when none.</summary>
	public CreatureStack stack;

	/// <summary>Faces left when left is true, otherwise right (the sprites' own way).</summary>
	public void Look(bool left)
	{
		Vector3 scale = transform.localScale;
		scale.x = left ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	/// <summary>Back to the idle pose: the sprite's start sprite.</summary>
	public void SetIdle()
	{
		if (sprite)
			sprite.Play(sprite.startSprite);
	}
}
