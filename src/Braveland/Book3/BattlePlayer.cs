/*
 * Runs the player's courage economy and spell menu for battles in this book. Courage rises through
 * the damage hooks while the hero is alive and able to act, capped at maxCourage, and each gain
 * plays a counter animation that moves the button's shown value. Spells cost courage, and only one
 * can be cast per turn: StartNewTurn opens the window and ConsumeSpell closes it.
 * AddCreatureEffects must see the hero's stack for courage to be gained, and it applies profile
 * skill and item bonuses to each stack it is given. When the hero is dead or disabled, the
 * button's alert takes the place of the spell popup.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using PPTech;
using UnityEngine;
using Braveland.GameData;

namespace Braveland.Book3
{
	public class BattlePlayer : global::BattlePlayer
	{
		public int maxCourage;
		public int courage;
		/// <summary>
		/// Slots can be null and are skipped. _hasSpells is true only if at least one slot is
		/// filled.
		/// </summary>
		public Spell[] availableSpells;
		
		private bool _hasSpells;
		private RageButton _specialButton;
		private bool _spellsAvailable;
		
		/// <summary>
		/// Set when AddCreatureEffects sees a stack of class HeroPirate. While it is unset, dead or
		/// skipping its turn, AddCourage adds nothing.
		/// </summary>
		public CreatureStack hero { get; private set; }
		
		public override bool hasSpecialButton
		{
			get
			{
				return _hasSpells;
			}
		}

		public override bool isSpecialButtonAvailable
		{
			get
			{
				return _spellsAvailable;
			}
		}
		
		public PirateSpellsPopup currentSpellsPopup { get; private set; }
		
		public override void Initialize(global::RageButton specialButton)
		{
			// The cast assumes the scene passes this book's RageButton. Its dead and disabled
			// alert is used by ProcessSpecialButton.
			_specialButton = (RageButton)specialButton;
			_hasSpells = false;
			
			if (availableSpells != null)
			{
				for (int i = 0; i < availableSpells.Length; i++)
				{
					if (availableSpells[i])
					{
						_hasSpells = true;
						availableSpells[i].SetPlayer(this);
						availableSpells[i].Initialize();
					}
				}
			}
		}
		
		public override void RefreshSpecialButton()
		{
			// Sets the button to the real total at once. CourageCounterAnimation instead steps
			// toward this total by each gain's delta.
			_specialButton.value = courage;
		}
		
		public override IEnumerator ProcessSpecialButton(WaitingForPlayerActionState state)
		{
			// A non-null routine means the hero is dead or disabled. The button's alert is then
			// shown in place of the spell popup.
			IEnumerator buttonRoutine = _specialButton.ProcessSpecialButton(state);
			if (buttonRoutine != null)
				return buttonRoutine;
			
			return ProcessSpecialButtonInternal(state);
		}
		
		private IEnumerator ProcessSpecialButtonInternal(WaitingForPlayerActionState state)
		{
			BattleScene scene = state.scene;
			
			// The popup starts with the current courage as mana. Picking a spell or closing the
			// popup is sent back through the state's callbacks.
			var go = (GameObject)Object.Instantiate(Resources.Load("Book 3/Prefabs/PirateSpellsPopup"), new Vector3(0f, 0f, 20.0f), Quaternion.identity);
			
			var popup = go.GetComponent<PirateSpellsPopup>();
			popup.spells = availableSpells;
			popup.maxMana = maxCourage;
			popup.currentMana = courage;
			popup.select = delegate(PirateSpellsPopup p) { state.OnPlayerSpellSelect(p.selectedSpell); };
			popup.close = delegate(PirateSpellsPopup p) { state.OnPlayerSpecialClose(); };
			
			currentSpellsPopup = popup;
			state.Wait();
			
			// skipPhase is cleared before the tutorial runs, so only that tutorial phase can set
			// it. If it does, the popup is destroyed and its reference dropped.
			scene.skipPhase = false;
			if (scene.tutorial != null)
			{
				while (scene.tutorial.ProcessPhase(scene, BattleTutorialPhase.SpecialPopupStart))
					yield return null;
			}
			
			if (scene.skipPhase)
			{
				Object.Destroy(popup.gameObject);
				currentSpellsPopup = null;
				state.Wait();
			}
		}
		
		public override bool CheckSpellAvailable(Spell spell)
		{
			// Both checks are required. For example, with courage 4, a spell of cost 3 is allowed
			// and one of cost 5 is refused, and any spell is refused once one has been cast this
			// turn.
			return _spellsAvailable && courage >= spell.rageCost;
		}
		
		public override void ConsumeSpell(Spell spell)
		{
			// Courage is clamped at zero, so a cost of 7 with courage 5 leaves 0. Clearing the
			// flag blocks every further spell until StartNewTurn.
			courage = Mathf.Max(0, courage - spell.rageCost);
			_spellsAvailable = false;
		}
		
		public override void OnCreatureDamageTaken(CreatureStack target, ActionBase action, CreatureStack attacker, bool critical, AnimationSequence animationSequence)
		{
			if (courage >= maxCourage)
				return;
			
			// A hit on the hero gives 1 only with CourageFurious. Otherwise delta stays 0 and
			// AddCourage changes nothing.
			int delta = 0;
			if (GameData.Player.Current.Skills.Contains("CourageFurious") && target.creature.metadata.className == "HeroPirate")
				++delta;
			
			AddCourage(delta, target, animationSequence);
		}
		
		private void AddCourage(int value, CreatureStack target, AnimationSequence animationSequence)
		{
			if (!hero || hero.isDead || hero.GetEffectiveAttributes().custom.Bool("skipTurn"))
				return;
			
			// Trims the gain to the room left. With max 10, courage 9 and a value of 2, only 1 is
			// added, and the animation shows +1.
			value = Mathf.Min(maxCourage - courage, value);
			courage += value;
			
			if (value > 0 && hasSpecialButton)
			{
				AnimationBase ani = AnimationBase.GetAnimation(_specialButton.generateRageAnimation);
				var counterAni = ani.GetComponent<CourageCounterAnimation>();
				if (counterAni)
					counterAni.delta = value;
				animationSequence.Play(ani, target, target.tile);
			}
		}
		
		public override void OnCreatureDamageDealt(CreatureStack dealer, ActionBase action, CreatureStack receiver, bool critical, AnimationSequence animationSequence)
		{
			if (courage >= maxCourage)
				return;
			
			int delta = 0;
			// Retaliation strikes earn nothing. Other hits earn 1, and 2 when critical with
			// CourageRage. With CourageInspiration, a kill of a non-left-side stack adds 1 more,
			// so a critical kill can give 3.
			if (dealer && action && action != BattleScene.current.retaliation)
			{
				++delta;
				if (critical && GameData.Player.Current.Skills.Contains("CourageRage"))
					++delta;
			}
			
			if (receiver.isDead && receiver.startPlayer.side != PlayerSide.Left && GameData.Player.Current.Skills.Contains("CourageInspiration"))
				++delta;
			
			AddCourage(delta, dealer, animationSequence);
		}
		
		public override IEnumerator StartNewTurn()
		{
			_spellsAvailable = true;
			return null;
		}

		public override void AddCreatureEffects(CreatureStack stack)
		{
			// Class names are matched exactly. The changes below act on this stack's creature
			// instance.
			if (stack.creature.metadata.className == "HeroPirate")
				hero = stack;
			
			GameData.Player player = GameData.Player.Current;
			if (player.State.ContainsKey("DeadHead") && stack.creature.metadata.className == "Possessed")
			{
				// Assumes the first special action of Possessed is a targeted action with
				// buff-level targeting. Its maximum level becomes 3.
				var targeting = (ActionTargetingBuffLevel)((TargetedCreatureAction)stack.creature.specialActions[0]).targeting;
				targeting.maxLevel = 3;
			}
			if (player.State.ContainsKey("CookBook") && stack.creature.metadata.className == "Cook")
			{
				var action = (ActionTargetedPlaceHealingItem)stack.creature.specialActions[0];
				// Healing is scaled by 1.5 and rounded, so 10 becomes 15.
				action.healing = Mathf.RoundToInt(1.5f * action.healing);
			}
			
			if (player.Skills.Contains("PowerAnger"))
				stack.effects.Add(new AngerEffect());

			// The hero never gets the 0.1 damage bonus. Shooters get it with PowerEagleEye, and
			// other creatures get it with PowerWeaponMaster.
			if (stack.creature.metadata.className != "HeroPirate")
			{
				if ((stack.creature.isShooter && player.Skills.Contains("PowerEagleEye"))
					|| (!stack.creature.isShooter && player.Skills.Contains("PowerWeaponMaster")))
				{
					stack.effects.Add(new DamageEffect(0.1f));
				}
			}
			
			if (player.Skills.Contains("EnduranceMuscle"))
			{
				if (stack.creature.metadata.className == "Pirate" || stack.creature.metadata.className == "Cook")
					stack.creature.attributes.maxHitPoints = Mathf.FloorToInt(1.15f * stack.creature.attributes.maxHitPoints);
			}
			if (player.Skills.Contains("EnduranceArmor"))
			{
				if (stack.creature.metadata.className == "Shipboy" || stack.creature.metadata.className == "PirateGirl")
					stack.creature.attributes.maxHitPoints = Mathf.FloorToInt(1.1f * stack.creature.attributes.maxHitPoints);
			}
			if (player.Skills.Contains("EnduranceCaution"))
				stack.effects.Add(new CautionEffect());
		}
		
		/// <summary>
		/// Shared base for the skill effects: no id, always active, of mechanics type, and with no
		/// on-screen indication.
		/// </summary>
		private abstract class SkillEffect : CreatureStackEffect
		{
			public override string id
			{
				get { return null; }
			}

			public override bool isActive
			{
				get { return true; }
			}

			public override CreatureStackEffectType type
			{
				get { return CreatureStackEffectType.Mechanics; }
			}

			public override CreatureStackEffectIndication GetIndication()
			{
				return CreatureStackEffectIndication.None;
			}
		}
		
		private class AngerEffect : SkillEffect
		{
			public override void AffectDealtDamage(ActionBase action, CreatureStack target, ref DamageInput damage)
			{
				// Doubles the critical chance only for retaliation strikes by this stack.
				if (action && action == BattleScene.current.retaliation)
					damage.criticalPercent *= 2;
			}
		}
		
		private class CautionEffect : SkillEffect
		{
			public override void AffectTakenDamage(CreatureStack source, ActionBase action, ref DamageInput damage)
			{
				// Takes 0.1 off the damage factor for ranged attacks from shooters, never going
				// below 0.
				if (source && source.creature.isShooter && action && action is ActionRanged)
					damage.damageFactor = Mathf.Max(0f, damage.damageFactor - 0.1f);
			}
		}
		
		private sealed class DamageEffect : SkillEffect
		{
			private float _bonus;
			
			public DamageEffect(float bonus)
			{
				_bonus = bonus;
			}
			
			public override void Affect(CreatureAttributes attributes)
			{
				// Adds the bonus to the damage factor each time attributes are computed, so 0.1
				// raises a factor of 1.0 to 1.1.
				attributes.damageFactor += _bonus;
			}
		}
	}
}
