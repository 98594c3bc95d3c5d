/*
 * Stands in for the hero in a battle setup and is swapped for a copy of the prototype. Any builder
 * on the copy configures the stack, and then this slot's object is destroyed.
 */
using PPTech;
using UnityEngine;

namespace Braveland.Book3
{
	public class HeroPirateSlot : CreatureStackBuilderBase
	{
		public Creature heroPrototype;
		
		public override bool Configure()
		{
			return true;
		}
		
		public override Creature ConfigureStack(CreatureStack stack)
		{
			var creature = Object.Instantiate(heroPrototype);
			creature.gameObject.name = creature.metadata.className;
			
			var builder = creature.GetComponent<CreatureStackBuilderBase>();
			if (builder != null)
				builder.ConfigureStack(stack);
			
			Object.Destroy(gameObject);
			return creature;
		}
		
		private void OnDrawGizmos()
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.yellow;
			// A yellow editor-only cube of 50 units marks the slot's position.
			Gizmos.DrawCube(Vector3.zero, 50f * Vector3.one);
		}
	}
}
