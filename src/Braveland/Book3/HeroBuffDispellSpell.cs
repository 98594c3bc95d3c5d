/*
 * Buff spell that first strips cast effects from a living target creature, then applies the
 * inherited buff effects.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroBuffDispellSpell : HeroBuffSpell {
		protected override void Apply (FieldTile target) {
			CreatureStack c = targetTile.creature;
			
			if (!c || c.isDead)
				return;
			
			BattleScene.current.RemoveCastedEffects(c);
			base.Apply(target);
		}
	}
}
