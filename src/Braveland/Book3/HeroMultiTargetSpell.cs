/*
 * Base for hero spells that act on several tiles in one cast. Logic gets targets from the subclass
 * through GetTargets and plays the main start animation. On that animation's action event, it
 * applies damage and effects to every target not yet hit. An optional per-target animation,
 * launched on its own trigger event, can hit its tile earlier through its own action event.
 * Targets still unhit when the animations end are applied before FinishAction.
 */
using System.Collections;
using System.Collections.Generic;
using Braveland.GameData;
using UnityEngine;

namespace Braveland.Book3 {
	public abstract class HeroMultiTargetSpell : HeroPirateSpell {
		/// <summary>
		/// Per-target state: its tile, its pooled sequence and animation instance while one is
		/// playing, and whether the spell has been applied to it.
		/// </summary>
		private struct SubTarget {
			public FieldTile tile;
			public AnimationSequence sequence;
			public AnimationBase animation;
			public bool applied;
		}

		public ActionDamage damage;
		public ActionEffect[] effects;
		public string perTargetAnimationTrigger;
		public AnimationBase perTargetAnimation;
		
		/// <summary>
		/// Reused between casts and cleared at the start of each Logic call.
		/// </summary>
		List<FieldTile> _targets;

		public override IEnumerator Logic (FieldTile target) {
			StartAction(target);

			if (_targets == null)
				_targets = new List<FieldTile>();
			else
				_targets.Clear();

			GetTargets(_targets);
			
			SubTarget[] targets = new SubTarget[_targets.Count];

			int targetsCount = _targets.Count;

			for (int i = 0; i < targetsCount; i++)
				targets[i].tile = _targets[i];
			
			bool perTileStarted = false;
			bool applyHit = false;
			bool mainFinished = false;
			bool destroyPerTarget = false;

			if (startActionAnimation != null) {
				animationSequence.Play(startActionAnimation, hero, targetTile);
				
				while (true) {
					if (!mainFinished && (!applyHit || !perTileStarted)) {
						// Main events are scanned newest first, only until both the hit and the
						// per-target launch have happened, and never after the main sequence
						// finishes.
						if (animationSequence.ScanEvents()) {
							int i = animationSequence.currentEvents.Count - 1;
							
							while (i >= 0) {
								if (!applyHit && animationSequence.currentEvents[i] == actionAnimationEvent) {
									for (int j = 0; j < targetsCount; j++) {
										if (!targets[j].applied) {
											TryApply(targets[j].tile);
											targets[j].applied = true;
										}
									}
									
									applyHit = true;
								    	
									if (perTileStarted)
										break;
								}

								if (!perTileStarted && perTargetAnimation != null && animationSequence.currentEvents[i] == perTargetAnimationTrigger) {
									// Instances are destroyed after their sequence finishes only
									// when the source animation is not active in the hierarchy.
									if (!perTargetAnimation.gameObject.activeInHierarchy)
										destroyPerTarget = true;

									for (int j = 0; j < targetsCount; j++) {
										AnimationSequence aniSeq = AnimationSequence.Acquire();
										targets[j].animation = AnimationBase.GetAnimation(perTargetAnimation);
										targets[j].sequence = aniSeq;

										// wait for loading
										while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading)
											yield return null;

										aniSeq.Play(targets[j].animation, hero, targets[j].tile);
									}
									
									perTileStarted = true;
									
									if (applyHit)
										break;
								}

								i--;
							}
						}
					}
					
					bool perTileDone = true;

					if (perTileStarted) {
						for (int j = 0; j < targetsCount; j++) {
							if (targets[j].sequence == null)
								continue;

							// A per-target sequence hits its tile on its own action event unless
							// the main hit already covered it.
							if (!targets[j].applied && targets[j].sequence.ScanEvents()) {
								int i = targets[j].sequence.currentEvents.Count - 1;

								while (i >= 0) {
									if (targets[j].sequence.currentEvents[i] == actionAnimationEvent) {
										TryApply(targets[j].tile);
										targets[j].applied = true;
									}

									i--;
								}
							}

							// Finished per-target sequences are released and cleared so they are
							// not scanned again. The loop ends only when the main sequence and all
							// of these have finished.
							if (targets[j].sequence.CheckFinished()) {
								targets[j].sequence.Release();
								targets[j].sequence = null;

								if (destroyPerTarget && targets[j].animation != null)
									Object.Destroy(targets[j].animation.gameObject);

								targets[j].animation = null;
							} else perTileDone = false;
						}
					}

					if (animationSequence.CheckFinished()) {
						mainFinished = true;
						
	                    if (perTileDone)
	                        break;
					}

					yield return null;
				}
			}
			
			bool wait = false;
			
			for (int i = 0; i < targetsCount; i++) {
				if (!targets[i].applied) {
					TryApply(targets[i].tile);
					targets[i].applied = true;
					wait = true;
				}
			}
			
			// Logic waits for the main sequence again only when a target was applied in this
			// fallback pass.
			if (wait) {
				while (!animationSequence.CheckFinished())
					yield return null;
			}
			
			FinishAction();
		}

		protected override void Apply (FieldTile target) {
			if (target == null || target.creature == null)
				return;

			// Damage is dealt only when the configured range has a positive maximum. Effects scale
			// by the owner's stack count, or by 1 without an owner.
			if (damage.maxValue > 0)
				target.creature.TakeActionDamage(owner, this, damage, 1f, animationSequence);

			if (effects != null && effects.Length > 0) {
				foreach (ActionEffect e in effects)
					e.Apply(player, target.creature, owner != null ? owner.count : 1, animationSequence);
			}
		}
		
		public override float GetAverageDamage (CreatureStack enemy) {
			DamageData data = CreatureStack.CalculateDamageData(enemy, owner, this, damage, 1f);
			// The mean of the range is raised by half the critical percent: min 10, max 20 and 20%
			// critical give 15 × 1.1 = 16.5.
			float dmg = (0.5f * (data.minValue + data.maxValue));
			return (1f + damage.criticalPercent * 0.01f * 0.5f) * dmg;
		}
		
		/// <summary>
		/// The spell acts from the owner's tile at distance 0, so no movement is needed.
		/// </summary>
		public override int GetDistanceToAct (FieldTile tile, out FieldTile from) {
			from = owner != null ? owner.tile : null;
			return 0;
		}
		
		protected abstract void GetTargets (List<FieldTile> list);
	}
}
