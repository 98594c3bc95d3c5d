/*
 * Hero spell that hits every living creature accepted by the side and type filters, with no tile
 * picked by the player. IsAvailable and GetTargets scan the battle's living creatures through the
 * same AppliesTo filter. The spell is offered only when at least one target exists. The base class
 * then applies damage and effects to each collected tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroAllTargetSpell : HeroMultiTargetSpell {
		public ActionTargetSide targetSide;
		public CreatureMetadata[] targetTypes;
		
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
		}
		
		private bool AppliesTo (CreatureStack c) {
			if (c.player.side == PlayerSide.Neutral)
				return false;
			
			if (targetSide == ActionTargetSide.Ally && c.player.side != player.side)
				return false;
			
			if (targetSide == ActionTargetSide.Enemy && c.player.side == player.side)
				return false;
			
			// An empty or null type list accepts every creature class; otherwise the creature's
			// class name must match one entry.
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
