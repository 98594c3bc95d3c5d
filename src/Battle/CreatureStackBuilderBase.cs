using UnityEngine;

/// <summary>
/// A placeholder in the battle scene that supplies the creature of a stack.
/// </summary>
public abstract class CreatureStackBuilderBase : MonoBehaviour
{
	public abstract bool Configure();

	/// <summary>Returns the creature instance for the stack.</summary>
	public abstract Creature ConfigureStack(CreatureStack stack);
}
