/*
 * Hero spell that hits the creature on the target tile with main damage, and every creature on the
 * tiles enumerated from the target with separate splash damage. Both values are scaled by
 * leadership and cached together on first use. The damage preview reports only the main hit.
 */
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroDamageSplashSpell : HeroPirateSpell {
		public float damageFactor;
		public float splashDamageFactor;
		public ActionDamageType damageType;
		
		private bool _hasCachedDamage = false;
		private ActionDamage _cachedDamage;
		private ActionDamage _cachedSplashDamage;
		
		protected override void Apply (FieldTile target) {
			if (!_hasCachedDamage)
				CacheDamage();
			
			CreatureStack c = targetTile.creature;
			
			if (c && !c.isDead)
				c.TakeActionDamage(null, this, _cachedDamage, 1f, animationSequence);

			// Each living creature on a tile yielded by the target takes the splash value at full
			// factor.
			foreach (FieldTile t in target) {
				c = t.creature;

				if (c && !c.isDead)
					c.TakeActionDamage(null, this, _cachedSplashDamage, 1f, animationSequence);
			}
		}
		
		public override DamageInput GetDamageInput (FieldTile target) {
			if (!_hasCachedDamage)
				CacheDamage();
			
			return _cachedDamage.CreateDamageInput(1f);
		}
		
		private void CacheDamage () {
			_hasCachedDamage = true;
			
			int leadership = GameData.Player.Current.GetAttributeValue(Braveland.GameData.PlayerAttribute.Leadership);
			int dmg = Mathf.FloorToInt(damageFactor * leadership);
			_cachedDamage = new ActionDamage {
				type = damageType,
				minValue = dmg,
				maxValue = dmg,
				criticalPercent = ((ActionMelee)hero.creature.defaultAction).damage.criticalPercent
			};
			dmg = Mathf.FloorToInt(splashDamageFactor * leadership);
			// Splash damage copies no critical percent from the hero.
			_cachedSplashDamage = new ActionDamage {
				type = damageType,
				minValue = dmg,
				maxValue = dmg
			};
		}
	}
}
