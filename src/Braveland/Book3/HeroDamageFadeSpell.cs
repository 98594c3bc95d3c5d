/*
 * Single-target hero spell whose fixed, leadership-scaled damage weakens with distance from the
 * hero. Apply and GetDamageInput both build the damage once through CacheDamage and scale it by
 * the same distance factor, so the preview and the hit agree.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroDamageFadeSpell : HeroPirateSpell {
		public float damageFactor;
		public ActionDamageType damageType;
		public float damageFadePerTile = 0.1f;
		public float damageFadeMax = 0.9f;
		
		private bool _hasCachedDamage = false;
		private ActionDamage _cachedDamage;
		
		protected override void Apply (FieldTile target) {
			CreatureStack c = targetTile.creature;
			
			if (!c || c.isDead)
				return;
			
			if (!_hasCachedDamage) {
				_hasCachedDamage = true;
				_cachedDamage = CacheDamage();
			}
			
			float factor = 1f;
			
			if (damageFadePerTile > 0f) {
				int dist = BattleScene.current.GetDistance(hero.tile.index, target.index, true);
				
				// Adjacent tiles take full damage, and each further tile removes
				// damageFadePerTile, capped at damageFadeMax. With 0.1 and 0.9, distance 4 gives
				// factor 0.7 and distance 12 gives 0.1.
				if (dist > 1)
					factor = 1f - Mathf.Min(damageFadeMax, (dist - 1) * damageFadePerTile);
			}
			
			c.TakeActionDamage(null, this, _cachedDamage, factor, animationSequence);
		}
		
		public override DamageInput GetDamageInput (FieldTile target) {
			if (!_hasCachedDamage) {
				_hasCachedDamage = true;
				_cachedDamage = CacheDamage();
			}

			float factor = 1f;

			if (damageFadePerTile > 0f) {
				int dist = BattleScene.current.GetDistance(hero.tile.index, target.index, true);

				if (dist > 1)
					factor = 1f - Mathf.Min(damageFadeMax, (dist - 1) * damageFadePerTile);
			}

			return _cachedDamage.CreateDamageInput(factor);
		}
		
		protected ActionDamage CacheDamage () {
			int leadership = GameData.Player.Current.GetAttributeValue(Braveland.GameData.PlayerAttribute.Leadership);
			int dmg = Mathf.FloorToInt(damageFactor * leadership);

			// Min and max are equal, so only the critical chance copied from the hero's melee
			// attack varies the hit. The hero's default action must be an ActionMelee or the cast
			// throws.
			return new ActionDamage {
				type = damageType,
				minValue = dmg,
				maxValue = dmg,
				criticalPercent = ((ActionMelee)hero.creature.defaultAction).damage.criticalPercent
			};
		}
	}
}
