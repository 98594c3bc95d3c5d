/*
 * Single-target hero spell that deals damageFactor times the player's leadership, floored. The
 * value is built once and reused by both Apply and the damage preview.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroDamageSpell : HeroPirateSpell {
		public float damageFactor;
		public ActionDamageType damageType;
		
		private bool _hasCachedDamage = false;
		private ActionDamage _cachedDamage;
		
		protected override void Apply (FieldTile target) {
			CreatureStack c = targetTile.creature;
			
			if (!c || c.isDead)
				return;
			
			if (!_hasCachedDamage)
				CacheDamage();
			
			c.TakeActionDamage(null, this, _cachedDamage, 1f, animationSequence);
		}
		
		public override DamageInput GetDamageInput (FieldTile target) {
			if (!_hasCachedDamage)
				CacheDamage();
			
			return _cachedDamage.CreateDamageInput(1f);
		}
		
		private void CacheDamage () {
			_hasCachedDamage = true;
			int leadership = GameData.Player.Current.GetAttributeValue(Braveland.GameData.PlayerAttribute.Leadership);
			// For example, damageFactor 1.5 with leadership 7 gives 10 for both min and max;
			// critical chance comes from the hero's melee attack.
			int dmg = Mathf.FloorToInt(damageFactor * leadership);
			_cachedDamage = new ActionDamage {
				type = damageType,
				minValue = dmg,
				maxValue = dmg,
				criticalPercent = ((ActionMelee)hero.creature.defaultAction).damage.criticalPercent
			};
		}
	}
}
