/*
 * Hero spell that heals the living creature on the target tile by healFactor times leadership,
 * floored, in the configured healing mode; factor 2.5 with leadership 7 heals 17.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroHealSpell : HeroPirateSpell {
		public float healFactor;
		public CreatureStackHealing mode;
		
		protected override void Apply (FieldTile target) {
			CreatureStack c = targetTile.creature;
			
			if (!c || c.isDead)
				return;
			
			int leadership = GameData.Player.Current.GetAttributeValue(Braveland.GameData.PlayerAttribute.Leadership);
			int healing = Mathf.FloorToInt(healFactor * leadership);
			c.TakeHealing(owner, this, healing, mode, animationSequence);
		}
	}
}
