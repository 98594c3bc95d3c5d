/*
 * Runs the sea world map on top of WorldMap. It wires island taps to their ports, plays each map
 * piece's animation before the base start, and gives every step a chance of starting a random
 * encounter. A port step runs that island's port logic instead. Nested coroutines run inline
 * through MoveNext, so they finish within the caller's coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using PPTech;
using Braveland.GameData;
using LitJson;

namespace Braveland.Book3 {
	public class SeaWorldMap : WorldMap {
		/// <summary>
		/// Chance per non-port step, while no random event is pending, of triggering an encounter.
		/// </summary>
		const float RandomEventProbability = 0.33f;

		public SeaEventIndicator eventIndicator;
		public SeaMapPiece[] mapPieces;
		public PPSpriteBundle imagesBundle;

		public static SeaWorldMap current => (SeaWorldMap)SingletonBehaviour<WorldMap>.current;
		SeaIsland[] _islands;
		public SeaIsland[] islands => _islands;

		protected override IEnumerator OnConfigure() {
			// Islands are collected once here, and OnNodeStep and tap handling use this array.
			_islands = builder.GetComponentsInChildren<SeaIsland>();
			for (var i = 0; i < _islands.Length; i++) _islands[i].button.Tap = OnIslandTap;
			for (var i = 0; i < mapPieces.Length; i++) mapPieces[i].Configure();
			return base.OnConfigure();
		}

		protected override IEnumerator OnStart() {
			for (var i = 0; i < mapPieces.Length; i++) {
				var animation = mapPieces[i].Animate();
				// Each piece's animation is stepped to completion before the next begins. The base
				// start runs only after all of them.
				if (animation != null) while (animation.MoveNext()) yield return animation.Current;
			}
			var root = base.OnStart();
			if (root != null) while (root.MoveNext()) yield return root.Current;
		}

		protected override IEnumerator OnNodeStep(Node node, Node targetNode) {
			for (var i = 0; i < _islands.Length; i++) {
				// Port nodes always run the island logic and never roll a random event.
				if (node == _islands[i].port) return OnIslandStep(_islands[i]);
			}
			// randomEventsWait blocks any further random event once one has fired, until the next
			// map start clears it.
			if (!Save.Current.Variables.Data.Bool(randomEventsWait) && UnityEngine.Random.value < RandomEventProbability) {
				Save.Current.Variables.Data[randomEventsWait] = true;
				return OnRandomEvent(node);
			}
			return null;
		}

		IEnumerator OnRandomEvent(Node node) {
			var pos = node.transform.position;
			// The z value is derived from the view for this y position, so the indicator is placed
			// at the map's depth at that height.
			pos.z = view.GetZForY(pos.y);
			var indicator = Instantiate(eventIndicator, pos, Quaternion.identity);
			while (indicator && !indicator.release) yield return null;
			var e = SeaRandomEvents.FireEvent(this, "sea_random_previous_event");
			if (e != null) while (e.MoveNext()) yield return e.Current;
		}

		void OnIslandTap(PPButtonBase button) {
			var island = button.GetComponent<SeaIsland>();
			// Taps on islands without an enabled port are ignored.
			if (!island.port || !island.port.isEnabled) return;
			// If the hero already stands at the port and controls are on, the island step runs
			// directly; otherwise the hero is sent toward the port.
			if (mapControlsEnabled && island.port == hero.node) {
				StartCoroutine(OnIslandStep(island));
			} else {
				TapNode(island.port);
			}
		}

		IEnumerator OnIslandStep(SeaIsland island) {
			// Map controls stay off while the port's step runs and are turned on again after it.
			EnableMapControls(false);
			if (island.port) {
				var e = island.port.OnIslandStep(island);
				if (e != null) while (e.MoveNext()) yield return e.Current;
			}
			EnableMapControls(true);
		}
	}
}
