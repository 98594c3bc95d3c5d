/*
 * Hero spell that summons a stack of a given creature on a random free tile, sized by leadership.
 * It implements IAnimation itself: Apply creates the stack and plays this component on the
 * animation sequence. That fades the new creature in and then runs its tile actions, and
 * isFinished stays false until the fade clears _opaque. With summonLimit set, older summons from
 * this spell are killed so that at most that many remain.
 */
using System.Collections;
using System.Collections.Generic;
using Braveland.GameData;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Braveland.Book3 {
	public class HeroSummonSpell : HeroMultiTargetSpell, IAnimation {
		public Creature creature;
		public float minFactor;
		public float maxFactor;
		public int summonLimit;
		
		private IPPOpaque _opaque;
		private CreatureStack _stack;
		private Queue<CreatureStack> _summons;
		
		bool IAnimation.isFinished {
			get {
				return _opaque == null;
			}
		}
		
		string IAnimation.currentEvent {
			get {
				return null;
			}
		}
		
		void IAnimation.SetAnimationSequence (AnimationSequence animationSequence) {}
		
		void IAnimation.SetOwner (CreatureStack owner) {}
		
		void IAnimation.SetTarget (FieldTile tile) {}
		
		void IAnimation.ReleaseAnimationSequence(AnimationSequence animationSequence) {}
		
		void IAnimation.Play () {
			StartCoroutine(AnimateOpacity());
		}
		
		void IAnimation.Stop () {}
		
		public override bool IsAvailable () {
			Field field = BattleScene.current.field;
			
			for (int i = 0; i < field.tilesWidth; i++) {
				for (int j = 0; j < field.tilesHeight; j++) {
					if (field.tiles[i,j] && field.tiles[i,j].IsFreeForCreature(creature))
						return true;
				}
			}
			
			return false;
		}
		
		public override bool RequiresTargeting () {
			return false;
		}
		
		protected override void GetTargets (List<FieldTile> list) {
			// Counts the free tiles, then walks them again to pick one uniformly; with 5 free
			// tiles and rnd 2, the third free tile is chosen.
			int freeCount = 0;
			Field field = BattleScene.current.field;
			
			for (int i = 0; i < field.tilesWidth; i++) {
				for (int j = 0; j < field.tilesHeight; j++) {
					if (field.tiles[i,j] && field.tiles[i,j].IsFreeForCreature(creature))
						freeCount++;
				}
			}
			
			if (freeCount == 0)
				return;

			int rnd = Random.Range(0, freeCount);
			
			for (int i = 0; i < field.tilesWidth; i++) {
				for (int j = 0; j < field.tilesHeight; j++) {
					if (field.tiles[i,j] && field.tiles[i,j].IsFreeForCreature(creature)) {
						rnd--;

						if (rnd < 0) {
							list.Add(field.tiles[i,j]);
							break;
						}
					}
				}

				if (rnd < 0)
					break;
			}
		}
		
		protected override void Apply (FieldTile target) {
			base.Apply(target);
			GameData.Player player = GameData.Player.Current;
			float factor = Random.Range(minFactor, maxFactor);
			int summonHealth = Mathf.FloorToInt(factor * player.GetAttributeValue(PlayerAttribute.Leadership));
			// Stack size is summon health divided by the creature's leadership, as an integer and
			// at least 1. Factor 3 with leadership 10 gives 30, so a creature with leadership 8
			// yields 3.
			int amount = Mathf.Max(1, summonHealth / creature.metadata.leadership);
			_stack = BattleScene.current.InstantiateCreature(creature, this.player, target, amount);
			_stack.isSummoned = true;
			_stack.creature.Look(this.player.onRightSide);
			_opaque = _stack.creature.opacityController ? _stack.creature.opacityController : (IPPOpaque)_stack.creature.sprite;
			
			if (summonLimit > 0) {
				if (_summons != null) {
					// Kills the oldest tracked summons that are still alive until there is room
					// for the new one; with limit 2 and two queued, the first is removed.
					while (_summons.Count > summonLimit - 1) {
						CreatureStack old = _summons.Dequeue();
						
						if (old && !old.isDead)
							old.Die(animationSequence, null, this.player);
					}
				}
				
				if (_summons == null)
					_summons = new Queue<CreatureStack>(summonLimit);
				
				_summons.Enqueue(_stack);
			}
			
			// When there is an opacity target, the fade coroutine starts the tile actions later;
			// otherwise they start right away.
			if (_opaque != null) {
				animationSequence.Play(this, null, null);
				return;
			}

			BattleScene.current.AnimateTileActions(_stack, animationSequence);
		}
		
		private IEnumerator AnimateOpacity () {
			_opaque.opacity = 0f;
			
			// Waits at least one frame, and until textures and sounds finish loading, before
			// fading.
			do {
				yield return null;
			} while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading);
			
			// Fades in at two units per second, so half a second from 0 to 1.
			float step = 2f;

			while (_opaque.opacity < 1f) {
				yield return null;
				_opaque.opacity += step * Time.deltaTime;
			}
			
			// Clearing _opaque marks this animation as finished for the sequence.
			_opaque = null;

			BattleScene.current.AnimateTileActions(_stack, animationSequence);
		}
	}
}
