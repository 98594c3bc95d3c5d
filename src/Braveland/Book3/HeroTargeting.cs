/*
 * Targeting wrapper that forwards every query to an inner targeting component and also highlights
 * the owner's tile. Initialize and SetOwner update both this wrapper and the inner component, so
 * owner is set here too. ModifyTileAccent uses that owner after the inner component has chosen the
 * accent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroTargeting : ActionTargetingBase {
		public ActionTargetingBase targeting;
		
		public override void Initialize (ActionBase action) {
			base.Initialize(action);
			targeting.Initialize(action);
		}
		
		public override void SetOwner (CreatureStack owner) {
			base.SetOwner(owner);
			targeting.SetOwner(owner);
		}

		/// <summary>
		/// This and the following overrides only forward; the base implementations are not run.
		/// </summary>
		public override void Prepare () {
			targeting.Prepare();
		}

		public override void FillTargets (List<FieldTile> targets) {
			targeting.FillTargets(targets);
		}

		public override void UpdateState () {
			targeting.UpdateState();
		}

		public override ActionTargetType GetTargetType () {
			return targeting.GetTargetType();
		}
		
		public override ActionTargetCheckInfo CheckTarget (FieldTile target) {
			return targeting.CheckTarget(target);
		}
		
		public override int GetDistanceToAct (FieldTile tile, out FieldTile from) {
			return targeting.GetDistanceToAct(tile, out from);
		}

		public override void ModifyTileAccent (FieldTile tile, ActionTargetCheckInfo check, ref FieldTileAccent accent) {
			targeting.ModifyTileAccent(tile, check, ref accent);

			// The owner's tile shows Selected2 when the inner targeting left it unaccented or
			// plainly selected; other accents are kept.
			if (owner && tile.creature == owner) {
				if (accent == FieldTileAccent.None || accent == FieldTileAccent.Selected)
					accent = FieldTileAccent.Selected2;
			}
		}

		public override void StartWaitingState (WaitingForPlayerActionState state) {
			targeting.StartWaitingState(state);
		}

		public override void FinishWaitingState (WaitingForPlayerActionState state) {
			targeting.FinishWaitingState(state);
		}
		
		public override IEnumerable<ActionTarget> EnumerateCreatureTargets () {
			return targeting.EnumerateCreatureTargets();
		}
	}
}
