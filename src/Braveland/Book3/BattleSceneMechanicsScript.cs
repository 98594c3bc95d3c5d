/*
 * Adds this book's battle rules through the scene script hooks. Blessing or curse state sets a
 * damage modifier for left-side stacks. A random non-shooter gets a charge effect on show, and a
 * hidden treasure may be placed on a free tile. End-of-battle rewards are scaled by profile items
 * and skills. The treasure's sprite and tile are held together: the sprite is visible only during
 * the left-side hero's turn, and a single step onto the tile claims it, after which both
 * references are cleared.
 */
using System.Collections;
using System.Collections.Generic;
using PPTech;
using UnityEngine;

namespace Braveland.Book3
{
	public class BattleSceneMechanicsScript : BattleSceneScript
	{
		public PPSprite treasurePrototype;
		public AnimationBase treasureAnimation;
		public ActionEffect chargeEffect;
		
		private PPSprite _treasure;
		private FieldTile _treasureTile;
		/// <summary>
		/// Stays 0 unless OnConfigure finds exactly one of blessing or curse.
		/// </summary>
		private float _damageFactor;
		
		protected override IEnumerator OnConfigure()
		{
			var player = GameData.Player.Current;
			// With both or neither, the two effects cancel, so no modifier is set. A blessing
			// alone gives +0.25 and a curse alone gives -0.25.
			if (player.HasBlessing != player.HasCurse)
				_damageFactor = (player.HasBlessing) ? 0.25f : -0.25f;
			return null;
		}

		protected override IEnumerator OnStart()
		{
			// The compass item gives a 50% chance of a treasure in each battle.
			if (GameData.Player.Current.State.ContainsKey("Compass") && Random.value < 0.5f)
				CreateTreasure();

			return null;
		}
		
		protected override IEnumerator OnShow()
		{
			if (!GameData.Player.Current.Skills.Contains("CourageCharge"))
				return null;
			
			var list = BattleScene.current.userPlayer.aliveArmy;
			// First pass counts the non-shooters. The second pass walks the same list in the same
			// order to reach the randomly chosen one, so each is equally likely.
			int count = 0;
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].creature.isShooter)
					continue;
				++count;
			}
			
			if (count == 0)
				return null;
			
			// Integer Random.Range excludes its upper bound, giving 0 to count-1. With 3
			// candidates and a value of 1, the first is skipped and the second is picked.
			int value = Random.Range(0, count);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].creature.isShooter)
					continue;
				
				if (value == 0)
					return ApplyChargeEffect(list[i]);
				value -= 1;
			}
			
			return null;
		}
		
		private IEnumerator ApplyChargeEffect(CreatureStack target)
		{
			var aniSeq = AnimationSequence.Acquire();
			chargeEffect.ApplyUnconditionally(target.player, target, 1, aniSeq);
			
			// Waits for every animation queued by the effect before returning the sequence to its
			// pool.
			while (!aniSeq.CheckFinished())
				yield return null;
			
			aniSeq.Release();
		}

		private void CreateTreasure()
		{
			// Uses the same two-pass pick as OnShow, counting free tiles column by column. The
			// second pass must visit the tiles in the same x-then-y order for the index to match.
			int count = 0;
			var field = BattleScene.current.field;
			for (int x = 0; x < field.tilesWidth; ++x)
			{
				for (int y = 0; y < field.tilesHeight; ++y)
				{
					var tile = field.GetTileAtIndex(x, y);
					if (!tile || !tile.IsFreeFor(null))
						continue;
					
					++count;
				}
			}
			
			if (count == 0)
				return;
			
			int value = Random.Range(0, count);
			
			for (int x = 0; x < field.tilesWidth; ++x)
			{
				for (int y = 0; y < field.tilesHeight; ++y)
				{
					var tile = field.GetTileAtIndex(x, y);
					if (!tile || !tile.IsFreeFor(null))
						continue;
					
					if (value > 0)
					{
						--value;
						continue;
					}
					
					var parent = tile.transform;
					var position = parent.position;
					// Moving the sprite 0.75 toward the camera draws it in front of the tile. It
					// is parented to the tile and starts hidden.
					position.z -= 0.75f;
					_treasure = Instantiate(treasurePrototype, position, Quaternion.identity);
					_treasure.transform.parent = parent;
					_treasure.opacity = 0f;
					_treasureTile = tile;
					return;
				}
			}
		}
		
		public override void InitializeCreatureStack(CreatureStack stack)
		{
			// Only left-side stacks get the blessing or curse modifier.
			if (stack.player.side != PlayerSide.Left)
				return;
			
			if (stack.effects == null)
				stack.effects = new List<CreatureStackEffect>(3);
			
			if (_damageFactor != 0f)
				stack.effects.Add(new GlobalEffect(_damageFactor));
		}
		
		private class GlobalEffect : CreatureStackEffect
		{
			private float damageFactor;
			public GlobalEffect(float damageFactor) { this.damageFactor = damageFactor; }
			public override string id { get { return null; } }
			public override bool isActive { get { return true; } }
			public override CreatureStackEffectType type { get { return CreatureStackEffectType.Mechanics; } }
			public override CreatureStackEffectIndication GetIndication() { return CreatureStackEffectIndication.None; }
			/// <summary>
			/// The sum is clamped at zero. With a curse, a factor of 1.0 becomes 0.75, and 0.2
			/// becomes 0, not -0.05.
			/// </summary>
			public override void Affect(CreatureAttributes attributes) { attributes.damageFactor = Mathf.Max(0f, attributes.damageFactor + damageFactor); }
		}

		protected override IEnumerator OnConfigureBattleResult()
		{
			// Each total is a fraction read from Tables. Gold and XP fractions raise the result,
			// and the first-aid fraction lowers gold lost.
			float goldPlus = 0f;
			if (GameData.Player.Current.State.ContainsKey("ShipJournal"))
				goldPlus += GameData.Tables.ShipJournalGoldBonus;
			if (GameData.Player.Current.Skills.Contains("CourageLucky"))
				goldPlus += GameData.Tables.CourageLuckyGoldBonus;
			
			float xpPlus = 0f;
			if (GameData.Player.Current.Skills.Contains("EnduranceStudy"))
				xpPlus += GameData.Tables.EnduranceStudyXPBonus;
			
			float goldMinus = 0f;
			if (GameData.Player.Current.Skills.Contains("EnduranceFirstAid"))
				goldMinus += GameData.Tables.EnduranceFirstAidRecoveryBonus;
			
			if (goldPlus == 0f && xpPlus == 0f && goldMinus == 0f)
				return null;
			
			// The default result must be built first, so there are totals to scale.
			if (!BattleResult.isConfigured)
			{
				BattleScene.current.ConfigureBattleResultDefault();
				BattleResult.isConfigured = true;
			}
			
			if (goldPlus > 0f)
			{
				// Bonuses are rounded down and never negative. With 120 gold and a fraction of
				// 0.25, 30 is added.
				int bonus = Mathf.Max(0, Mathf.FloorToInt(BattleResult.goldPlus * goldPlus));
				BattleResult.goldPlus += bonus;
			}
			
			if (xpPlus > 0f)
			{
				int bonus = Mathf.Max(0, Mathf.FloorToInt(BattleResult.xp * xpPlus));
				BattleResult.xp += bonus;
			}
			
			if (goldMinus > 0f)
			{
				int bonus = Mathf.Max(0, Mathf.FloorToInt(BattleResult.goldMinus * goldMinus));
				// Reduces the gold lost by its fraction, never below 0.
				BattleResult.goldMinus = Mathf.Max(0, BattleResult.goldMinus - bonus);
			}
			
			return null;
		}

		protected override IEnumerator OnWin()
		{
			var player = GameData.Player.Current;
			// A win clears both blessing and curse. A loss clears only the curse, and only from
			// round 2 on.
			player.HasBlessing = false;
			player.HasCurse = false;
			return base.OnWin();
		}
		
		protected override IEnumerator OnLose()
		{
			if (BattleScene.current.currentRound >= 2)
			{
				var player = GameData.Player.Current;
				player.HasCurse = false;
			}
			return base.OnLose();
		}
		
		public override IEnumerator OnStartTurn(CreatureStack stack)
		{
			// The treasure is shown only during the left-side hero's turn and hidden at the end of
			// any turn.
			if (_treasure && stack.creature.metadata.className == "HeroPirate" && stack.player.side == PlayerSide.Left)
				_treasure.opacity = 1f;
			
			return null;
		}
		
		public override IEnumerator OnEndTurn(CreatureStack stack)
		{
			if (_treasure)
				_treasure.opacity = 0f;
			
			return null;
		}
		
		public override IEnumerator OnCreatureMoved(CreatureStack stack)
		{
			if (_treasure && stack.tile == _treasureTile && stack.creature.metadata.className == "HeroPirate" && stack.player.side == PlayerSide.Left)
			{
				// The gold is 9% to 11% of Leadership, rounded. A Leadership of 200 gives 18 to
				// 22.
				var goldPlus = Mathf.RoundToInt(Random.Range(0.09f, 0.11f) * GameData.Player.Current.GetAttributeValue(Braveland.GameData.PlayerAttribute.Leadership));
				if (goldPlus > 0)
				{
					BattleScene.current.AddReward(new BattleReward() { gold = goldPlus });
					var go = Instantiate(Resources.Load("Indicators/CoinsIndicator")) as GameObject;
					go.transform.GetChild(0).GetComponent<PPTextLabel>().text = goldPlus.ToString();
					stack.tile.AddIndicator(go.GetComponent<FieldTileIndicator>(), stack.creature.visualHeight);
				}
				
				// The fade runs with its own reference because the fields are cleared right after,
				// which makes the treasure claimable only once.
				StartCoroutine(HideMarkCoroutine(_treasure));
				_treasure = null;
				_treasureTile = null;
				
				var animation = AnimationBase.GetAnimation(treasureAnimation);
				if (animation)
					return AnimateTreasure(stack, animation);
			}
			
			return null;
		}
		
		private IEnumerator AnimateTreasure(CreatureStack stack, AnimationBase ani)
		{
			var aniseq = AnimationSequence.Acquire();
			aniseq.Play(ani, stack, stack.tile);
			
			while (!aniseq.CheckFinished())
				yield return null;
			
			aniseq.Release();
		}
		
		private IEnumerator HideMarkCoroutine(PPSprite sprite)
		{
			while (sprite.opacity > 0)
			{
				yield return null;
				// Fades at 2 per second, so a fully shown sprite is gone after about half a second
				// and then destroyed.
				sprite.opacity -= 2.0f * Time.deltaTime;
			}
			
			Object.Destroy(sprite.gameObject);
		}
	}
}
