/*
 * Base for spells cast by the player's pirate hero stack. The hero is found lazily in the player's
 * army by class name and handed to the targeting, which Awake wraps in HeroTargeting. Logic plays
 * the start animation on the hero and applies the spell on the action event. StartAction turns the
 * hero toward the target, and FinishAction sets it back to idle.
 */
using System.Collections;
using System.Collections.Generic;
using Braveland.GameData;
using UnityEngine;

namespace Braveland.Book3 {
	public abstract class HeroPirateSpell : TargetedSpell {
		private bool _heroLoaded;
		private CreatureStack _hero;
		
		public CreatureStack hero {
			get {
				// The army lookup runs once, and its result is kept for later calls even when no
				// stack matched.
				if (!_heroLoaded)
					LoadHero();
				
				return _hero;
			}
		}

		protected override void Awake () {
			base.Awake();

			if (targeting && !(targeting is HeroTargeting)) {
				HeroTargeting ht = gameObject.AddComponent<HeroTargeting>();
				ht.targeting = targeting;
				targeting = ht;
			}
		}

		public override bool IsAvailable () {
			return !hero.isDead && base.IsAvailable();
		}
		
		public override IEnumerator Logic (FieldTile target) {
			StartAction(target);
			bool applied = false;
			
			if (startActionAnimation != null) {
				animationSequence.Play(startActionAnimation, hero, targetTile);
				
				while (true) {
					// Without allowMultipleApply, only the first action event applies the spell;
					// if no event arrives, the spell is applied after the animation.
					if (!applied || allowMultipleApply) {
						if (animationSequence.ScanEvents()) {
							int i = animationSequence.currentEvents.Count - 1;
							
							while (i >= 0) {
								if (animationSequence.currentEvents[i] == actionAnimationEvent) {
									TryApply(target);
									applied = true;
									break;
								}

								i--;
							}
						}
					}
					
					if (animationSequence.CheckFinished())
						break;
					
					yield return null;
				}
			}
			
			if (!applied)
				TryApply(target);
			
			while (!animationSequence.CheckFinished())
				yield return null;
			
			FinishAction();
		}

		protected override void StartAction (FieldTile target) {
			base.StartAction(target);

			if (hero && !hero.isDead && target) {
				// Look receives true when the hero is right of the target; equal x positions leave
				// the facing unchanged.
				float dist = (hero.tile.transform.position.x - target.transform.position.x);

				if (Mathf.Abs(dist) > float.Epsilon)
					hero.creature.Look(dist > 0f);
			}
		}

		protected override void FinishAction () {
			if (hero && !hero.isDead)
				hero.creature.SetIdle();
			
			base.FinishAction();
		}
		
		private void LoadHero () {
			_heroLoaded = true;
			List<CreatureStack> army = player.totalArmy;

			for (int i = 0; i < army.Count; i++) {
				if (army[i].creature.metadata.className == "HeroPirate") {
					_hero = army[i];

					if (targeting)
						targeting.SetOwner(_hero);
					
					return;
				}
			}
		}
	}
}
