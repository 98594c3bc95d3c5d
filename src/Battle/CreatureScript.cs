using UnityEngine;

/// <summary>
/// A creature's own set-up script, run once its stack is built.
/// </summary>
public class CreatureScript : MonoBehaviour
{
	public Creature creature;

	/// <summary>Binds the script to the stack's creature.</summary>
	public virtual void Configure(CreatureStack stack)
	{
		creature = stack.creature;
	}
}
