/*
 * Multi-target hero spell that fires at a random subset of living creatures matching a side and
 * type filter. Awake adds leadership-scaled bonuses to the inherited damage range once.
 * IsAvailable and GetTargets share the AppliesTo filter. GetTargets trims the candidate list to
 * maxTargets before the base class plays animations and applies damage.
 */
using System.Collections.Generic;
using Braveland.GameData;
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroCannonadeSpell : HeroMultiTargetSpell {
		public ActionTargetSide targetSide;
		public CreatureMetadata[] targetTypes;
		public float minDamageFactor;
		public float maxDamageFactor;
		public int maxTargets = 1;
		
		protected override void Awake () {
			base.Awake();
			int leadership = Save.Current.Player.GetAttributeValue(PlayerAttribute.Leadership);

			if (damage.type == ActionDamageType.None)
				damage.type = ActionDamageType.Magical;

			// The bonus per leadership point is floored: minDamageFactor 0.5 with leadership 7
			// adds 3 to minValue. This runs in Awake, so leadership changes later are not
			// reflected.
			damage.minValue += Mathf.FloorToInt(minDamageFactor * leadership);
			damage.maxValue += Mathf.FloorToInt(maxDamageFactor * leadership);
		}
		
		public override bool IsAvailable () {
			if (targetSide == ActionTargetSide.None)
				return false;
			
			if (!base.IsAvailable())
				return false;
			
			foreach (CreatureStack c in BattleScene.current.aliveCreatures) {
				if (AppliesTo(c))
					return true;
			}
			
			return false;
		}
		
		public override bool RequiresTargeting () {
			return false;
		}
		
		protected override void GetTargets (List<FieldTile> list) {
			if (targetSide == ActionTargetSide.None)
				return;
			
			foreach (CreatureStack c in BattleScene.current.aliveCreatures) {
				if (AppliesTo(c))
					list.Add(c.tile);
			}

			// Random candidates are dropped until at most maxTargets remain, so five matches with
			// maxTargets 2 lose three random entries. A maxTargets of zero or less empties the
			// list.
			while (list.Count > 0 && list.Count > maxTargets) {
				list.RemoveAt(Random.Range(0, list.Count));
			}
		}
		
		private bool AppliesTo (CreatureStack c) {
			if (c.player.side == PlayerSide.Neutral)
				return false;
			
			if (targetSide == ActionTargetSide.Ally && c.player.side != player.side)
				return false;
			
			if (targetSide == ActionTargetSide.Enemy && c.player.side == player.side)
				return false;
			
			if (targetTypes != null && targetTypes.Length > 0) {
				foreach (CreatureMetadata m in targetTypes) {
					if (c.creature.metadata.className == m.className)
						return true;
				}
				
				return false;
			}
			
			return true;
		}
	}
}
