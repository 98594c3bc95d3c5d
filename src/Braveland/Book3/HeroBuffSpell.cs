/*
 * Hero spell that applies each configured effect once, with a count of 1, to the living creature
 * on the target tile; an empty effect list does nothing.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroBuffSpell : HeroPirateSpell {
		public ActionEffect[] effects;
		
		protected override void Apply (FieldTile target) {
			CreatureStack c = targetTile.creature;
			
			if (!c || c.isDead)
				return;

			if (effects == null || effects.Length == 0)
				return;
			
			for (int i = 0; i < effects.Length; i++)
				effects[i].Apply(player, c, 1, animationSequence);
		}
	}
}
