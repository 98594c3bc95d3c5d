/*
 * Runs the random encounters of the sea map. FireEvent picks one of four core encounters by weight
 * and returns its dialogue coroutine, and each encounter can draw again from its own weighted
 * table to choose an outcome. FindEvent does every draw. It skips entries whose condition fails
 * and, for the core table, the entry chosen last time, whose index is kept in a save variable.
 * Outcomes change shared save state such as gold, the curse, artefact flags and counters, and
 * later conditions read that state back. Battle outcomes set up and load a battle scene, and
 * ProcessNotification counts wins and runs the follow-up dialogue for that battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Braveland.GameData;
using LitJson;
using PPTech;
using UnityEngine;
using Player = Braveland.Book3.GameData.Player;
using Progress = Braveland.Book3.GameData.Progress;

namespace Braveland.Book3 {
	public static class SeaRandomEvents {
		/// <summary>
		/// Size of the bottle message key range. OnBottle appends an index from 0 to 3 to the key
		/// prefix.
		/// </summary>
		const int BottleMessagesCount = 4;
		/// <summary>
		/// These four names are passed to StartRandomBattle, which uses them to find the battle
		/// config on the map. ProcessNotification matches the same strings to choose the follow-up
		/// dialogue.
		/// </summary>
		const string TradersBattleEvent = "Traders";
		const string BanditsBattleEvent = "Bandits";
		const string KingdomBattleEvent = "Kingdom";
		const string GhostsBattleEvent = "Ghosts";

		/// <summary>
		/// One entry of a weighted table. A null condition means the entry is always eligible. Only
		/// CoreEvents sets action; the other tables are read by index alone.
		/// </summary>
		struct Event {
			/// <summary>
			/// Relative weight, not a percentage. int.MaxValue makes FindEvent return this entry at
			/// once whenever it is eligible.
			/// </summary>
			public int weight;
			public Func<SeaWorldMap, bool> condition;
			public Func<SeaWorldMap, IEnumerator> action;
		}

		/// <summary>
		/// Each index matches the action it names. FireEvent stores the chosen index, so the next
		/// call can exclude it.
		/// </summary>
		static readonly Event[] CoreEvents = new Event[] {
			new Event{
				weight = 30,
				action = OnStranger
			},
			new Event{
				weight = 30,
				action = OnChest
			},
			new Event{
				weight = 30,
				action = OnBottle
			},
			new Event{
				weight = 30,
				action = OnShip
			},
		};

		/// <summary>
		/// Indexes 0 to 3 map to the branches in OnStranger: artefact, Shipboy joins, gold stolen,
		/// gold gift.
		/// </summary>
		static readonly Event[] StrangerEvents = new Event[] {
			new Event {
				// Eligible only until the artefact flag is set at the end of outcome 0. The
				// generated item lookup must also convert to true.
				weight = 10,
				condition = (map) => !Save.Current.Variables.Data.Bool("sea_stranger_artefact_received") && Progress.Current.GetGeneratedItem("sea_stranger")
			},
			new Event {
				weight = 30,
				condition = (map) => {
					var player = Player.Current;
					for (var i = 0; i < player.AvailableArmy.Count; i++) {
						var pa = player.AvailableArmy[i];
						// Shipboy joins only while the army holds a Shipboy stack below its
						// maximum size.
						if (pa.Creature.name == "Shipboy" && pa.Count < pa.Creature.maxCreatures) { return true;}
					}
					return false;
				}
			},
			new Event {
				weight = 30
			},
			new Event {
				weight = 30
			},
		};

		/// <summary>
		/// Indexes map to OnChest: 0 is gold, 1 is the alert-only outcome, 2 is the curse.
		/// </summary>
		static readonly Event[] ChestEvents = new Event[] {
			new Event{
				weight = 50
			},
			new Event{
				weight = 30
			},
			new Event{
				weight = 30
			},
		};

		/// <summary>
		/// Indexes map to OnShip: 0 traders, 1 the kingdom battle, 2 the bandit battle, 3 the ghost
		/// ship. Entries 1 to 3 stop being eligible once the win count reaches the battle limit.
		/// </summary>
		static readonly Event[] ShipEvents = new Event[] {
			new Event{
				weight = 60,
			},
			new Event{
				weight = 40,
				condition = (map) => Save.Current.Variables.Data.Int("sea_traders_met") > 0 && BattleCondition(map)
			},
			new Event{
				weight = 30,
				condition = BattleCondition
			},
			new Event{
				weight = 40,
				condition = BattleCondition
			},
		};

		/// <summary>
		/// Indexes map to the traders branch of OnShip: 0 is a gold gift, 1 the traders battle, 2
		/// the old man.
		/// </summary>
		static readonly Event[] ShipTradersEvents = new Event[] {
			new Event{
				weight = 60,
			},
			new Event{
				weight = 30,
				condition = BattleCondition
			},
			new Event{
				weight = 100,
				condition = (map) => Save.Current.Variables.Data.Int("sea_traders_met") >= 2 && !Save.Current.Variables.Data.Bool("sea_oldman_met")
			},
		};

		/// <summary>
		/// Indexes map to OnGhostsBattle after a win: 0 alert only, 1 Possessed joins, 2 curse, 3
		/// artefact.
		/// </summary>
		static readonly Event[] ShipGhostsEvents = new Event[] {
			new Event{
				weight = 30,
			},
			new Event{
				weight = int.MaxValue,
				condition = (map) => {
					if (Save.Current.Variables.Data.Bool("sea_possessed_joined")) return false;
					var player = Player.Current;
					for (var i = 0; i < player.AvailableArmy.Count; i++) {
						var pa = player.AvailableArmy[i];
						if (pa.Creature.name == "Possessed") { return true; }
					}
					return false;
				}
			},
			new Event{
				weight = 30,
			},
			new Event{
				weight = 20,
				condition = (map) => !Save.Current.Variables.Data.Bool("sea_ghosts_artefact_received") && Progress.Current.GetGeneratedItem("sea_ghosts")
			}
		};

		/// <summary>
		/// variable names the save slot that holds the previous core index. With a null or empty
		/// name, nothing is excluded and nothing is stored.
		/// </summary>
		public static IEnumerator FireEvent(SeaWorldMap map, string variable) {
			// Reported on every call, before any encounter is chosen.
			AchievementHelper.ReportSeaEvent();

			// A missing save value reads as -1, which matches no index, so the first encounter can
			// be any of the four.
			var previousResult = string.IsNullOrEmpty(variable) ? -1 : Save.Current.Variables.Data.Int(variable, -1);
			var result = FindEvent(map, CoreEvents, previousResult);
			// The choice is saved before the encounter's coroutine runs. An action enumerator does
			// not run until the caller iterates it.
			if (!string.IsNullOrEmpty(variable)) Save.Current.Variables.Data[variable] = result;

			return CoreEvents[result].action(map);
		}

		/// <summary>
		/// On a win, stores the current dungeon set index in the event config and adds one to
		/// sea_battle_count. Losses therefore do not count toward the limit checked by
		/// BattleCondition.
		/// </summary>
		public static IEnumerator ProcessNotification(SeaBattleUtilityEvent e, JValue notification) {
			if (notification.Bool("win")) {
				e.configW["lastSetIndex"] = DungeonSession.setIndex;
				Save.Current.Variables.Data["sea_battle_count"] = Save.Current.Variables.Data.Int("sea_battle_count") + 1;
			}

			IEnumerator result = null;
			if (e.name == TradersBattleEvent || e.name == BanditsBattleEvent || e.name == KingdomBattleEvent) {
				result = OnCommonBattle((SeaWorldMap)e.node.map, notification.Bool("win"));
			} else if (e.name == GhostsBattleEvent) {
				result = OnGhostsBattle((SeaWorldMap)e.node.map, notification.Bool("win"));
			}

			// Unknown event names get an empty enumerator, so the caller can iterate the result
			// without a null check.
			return result ?? new object[0].GetEnumerator();
		}

		/// <summary>
		/// Battle outcomes stay eligible only while the win count is below the table limit.
		/// </summary>
		static bool BattleCondition(SeaWorldMap map) {
			return Save.Current.Variables.Data.Int("sea_battle_count") < GameData.Tables.SeaBattleLimit;
		}

		static IEnumerator OnStranger(SeaWorldMap map) {
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Stranger.1"));
			yield return chat.Question(Localization.GetMessage("B3Chat.Stranger.2"), Localization.GetMessage("B3Chat.Stranger.3"), Localization.GetMessage("B3Chat.Stranger.4"));
			// Any answer other than the first declines. The encounter then ends without a draw.
			if (chat.lastAnswer != 0) {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Stranger.5"));
				yield return chat.Close();
				yield break;
			}
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Stranger.6"));

			var result = FindEvent(map, StrangerEvents, -1);
			if (result == 0) {
				yield return chat.SpeakRight("face_neophyte2", Localization.GetMessage("B3Chat.Stranger.7"));
				yield return chat.SpeakRight("face_neophyte2", Localization.GetMessage("B3Chat.Stranger.8"));
				yield return chat.Close();
				yield return map.script.AddItem(Progress.Current.GetGeneratedItem("sea_stranger"), Localization.GetMessage("B3Chat.Stranger.9"));
				// The flag is set after the item is shown, and it makes StrangerEvents entry 0
				// ineligible from then on.
				Save.Current.Variables.Data["sea_stranger_artefact_received"] = true;
				yield break;
			} else if (result == 1) {
				yield return chat.SpeakRight("face_shipboy", Localization.GetMessage("B3Chat.Stranger.10"));
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Stranger.11"));
				yield return chat.Close();

				yield return map.script.JoinCommon("Shipboy", 1, Localization.GetMessage("B3Chat.Stranger.12"));
				yield break;
			} else if (result == 2) {
				var player = Player.Current;
				var gold = player.Gold;
				// At most 300 gold is taken, never more than the player holds. With 120 gold, 120
				// is taken and 0 is left; with 500, 300 is taken and 200 is left.
				var stolen = Mathf.Min(300, gold);

				yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3Chat.Stranger.13"));
				yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Stranger.14"));
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Stranger.15"));
				yield return chat.Close();

				player.SetGold(gold - stolen);

				// The alert shows only when gold was actually taken. The loop waits until the
				// popup object is destroyed.
				if (stolen > 0) {
					var alert = AlertPopup.Create(20, string.Format(Localization.GetMessage("B3Chat.Stranger.16"), stolen, PPText.Decline(stolen, Localization.GetMessage("B3Chat.Stranger.17"), Localization.GetMessage("B3Chat.Stranger.18"), Localization.GetMessage("B3Chat.Stranger.19"))));
					while (alert) yield return null;
				}
			} else if (result == 3) {
				yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3Chat.Stranger.20"));
				yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3Chat.Stranger.21"));
				yield return chat.Close();
				// Gold is added before the reward screen is shown.
				Player.Current.AddGold(50);
				yield return map.ShowReward(Localization.GetMessage("B3Chat.Stranger.22"), map.script.attributeRewardsBundle, "chest");
				yield break;
			}
		}

		static IEnumerator OnChest(SeaWorldMap map) {
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Chest.1"));
			yield return chat.Question(Localization.GetMessage("B3Chat.Chest.2"), Localization.GetMessage("B3Chat.Chest.3"), Localization.GetMessage("B3Chat.Chest.4"));
			// Declining ends the chest encounter before any draw is made.
			if (chat.lastAnswer != 0) {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Chest.5"));
				yield return chat.Close();
				yield break;
			}
			yield return chat.SpeakEmpty(Localization.GetMessage("B3Chat.Chest.6"));

			var result = FindEvent(map, ChestEvents, -1);
			if (result == 0) {
				yield return chat.Close();
				Player.Current.AddGold(70);
				// The save is stored right after the gold is added, and stored again after the
				// curse in outcome 2.
				Save.Current.Store();
				yield return map.ShowReward(Localization.GetMessage("B3Chat.Chest.7"), map.script.attributeRewardsBundle, "chest");
				yield break;
			} else if (result == 1) {
				yield return chat.Close();
				var alert = AlertPopup.Create(20, Localization.GetMessage("B3Chat.Chest.8"));
				while (alert) yield return null;
				yield break;
			} else if (result == 2) {
				yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Chest.9"));
				yield return chat.Close();
				Player.Current.HasCurse = true;
				Save.Current.Store();
				yield return map.ShowReward(Localization.GetMessage("B3Chat.Chest.10"), map.imagesBundle, "curse");
			}
		}

		static IEnumerator OnBottle(SeaWorldMap map) {
			var chat = map.OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("B3Chat.Bottle.1"));
			yield return chat.Close();
			// Random.Range with integer bounds excludes the upper bound, so the suffix runs from 0
			// to BottleMessagesCount minus one.
			var alert = AlertPopup.Create(20, Localization.GetMessage("PirateRandom.Bottle." + UnityEngine.Random.Range(0,BottleMessagesCount)));
			while (alert) yield return null;
		}

		static IEnumerator OnShip(SeaWorldMap map) {
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Ship.1"));
			yield return chat.Question(Localization.GetMessage("B3Chat.Ship.2"), Localization.GetMessage("B3Chat.Ship.3"), Localization.GetMessage("B3Chat.Ship.4"));
			// The answer is recorded but the draw still happens. Declining avoids only the traders
			// and the ghost ship. The two battles happen anyway, with a different opening line.
			var skip = chat.lastAnswer != 0;

			var result = FindEvent(map, ShipEvents, -1);
			if (skip && (result == 0 || result == 3)) {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.5"));
				yield return chat.Close();
				yield break;
			}

			if (result == 0) {
				var traderEvent = FindEvent(map, ShipTradersEvents, -1);
				// The counter goes up on every trader meeting, whichever outcome is drawn. The
				// ShipEvents and ShipTradersEvents conditions read it.
				Save.Current.Variables.Data["sea_traders_met"] = Save.Current.Variables.Data.Int("sea_traders_met") + 1;
				if (traderEvent == 0 || traderEvent == 1) {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.6"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.7"));
					if (traderEvent == 0) {
						yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3Chat.Ship.8"));
						yield return chat.Close();

						Player.Current.AddGold(150);
						yield return map.ShowReward(Localization.GetMessage("B3Chat.Ship.9"), map.script.attributeRewardsBundle, "chest");
					} else {
						yield return chat.SpeakRight("face_assasin", Localization.GetMessage("B3Chat.Ship.10"));
						yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.11"));
						yield return chat.Close();
						StartRandomBattle(map, TradersBattleEvent, 5);
					}
				} else if (traderEvent == 2) {
					// The flag is set before the player answers, so the old man does not return
					// even if the offer is refused.
					Save.Current.Variables.Data["sea_oldman_met"] = true;
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.12"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.13"));
					yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.14"));
					yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.15"));
					yield return chat.Question(Localization.GetMessage("B3Chat.Ship.16"), Localization.GetMessage("B3Chat.Ship.17"), Localization.GetMessage("B3Chat.Ship.18"), Localization.GetMessage("B3Chat.Ship.19"));
					if (chat.lastAnswer == 0) {
						// SpendGold reports whether the player could pay 400. If not, the refusal
						// line plays and no item is given.
						if (Player.Current.SpendGold(400)) {
							AchievementManager.ReportAchievement("oldman_treasure");
							yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.20"));
							yield return chat.Close();

							yield return map.script.AddItem(Progress.Current.GetGeneratedItem("sea_oldman"), Localization.GetMessage("B3Chat.Ship.21"));
						} else {
							yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.22"));
							yield return chat.Close();
						}
					} else if (chat.lastAnswer == 1) {
						yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.23"));
						yield return chat.Close();
					} else if (chat.lastAnswer == 2) {
						yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.24"));
						yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3Chat.Ship.25"));
						yield return chat.SpeakEmpty(Localization.GetMessage("B3Chat.Ship.26"));
						yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.27"));
						yield return chat.Close();
					}
				}
			} else if (result == 1) {
				// Kingdom and bandit battles ignore a decline; only the opening line differs.
				if (skip) {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.28"));
				} else {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.29"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.30"));
				}
				yield return chat.SpeakRight("face_knight", Localization.GetMessage("B3Chat.Ship.31"));
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.32"));
				yield return chat.Close();
				StartRandomBattle(map, KingdomBattleEvent, 5);
				yield break;
			} else if (result == 2) {
				if (skip) {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.33"));
				} else {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Ship.34"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.35"));
				}
				yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3Chat.Ship.36"));
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.37"));
				yield return chat.Close();
				StartRandomBattle(map, BanditsBattleEvent, 4);
				yield break;
			} else if (result == 3) {
				yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Ship.38"));
				yield return chat.Question(Localization.GetMessage("B3Chat.Ship.39"), Localization.GetMessage("B3Chat.Ship.40"), Localization.GetMessage("B3Chat.Ship.41"));
				// The ghost battle starts only if the first answer is chosen.
				if (chat.lastAnswer == 0) {
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.42"));
					yield return chat.Close();
					StartRandomBattle(map, GhostsBattleEvent, 3);
				} else {
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Ship.43"));
					yield return chat.Close();
				}
				yield break;
			}
		}

		/// <summary>
		/// Sets the static BattleScene fields and the dungeon config before LoadBattle, so the
		/// loaded battle starts from them. The checkpoint is cleared to null. The config comes from
		/// the map event named eventName under the node g_utility.
		/// </summary>
		static void StartRandomBattle(SeaWorldMap map, string eventName, int dungeonIndex) {
			BattleScene.missionNode = "g_utility";
			BattleScene.missionEvent = eventName;
			BattleScene.checkpoint = null;
			DungeonBattleEvent.ConfigureDungeonBattle(dungeonIndex, map.FindEvent("g_utility", eventName).config);
			map.LoadBattle("b3_sea_random");
		}

		static IEnumerator OnCommonBattle(SeaWorldMap map, bool win) {
			var chat = map.OpenChat();
			if (!win) {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.CommonBattle.1"));
				yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.CommonBattle.2"));
			} else {
				yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.CommonBattle.3"));
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.CommonBattle.4"));
			}
			yield return chat.Close();
		}

		/// <summary>
		/// A loss ends with dialogue only. A win draws a ShipGhostsEvents outcome.
		/// </summary>
		static IEnumerator OnGhostsBattle(SeaWorldMap map, bool win) {
			var chat = map.OpenChat();
			if (!win) {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.GhostsBattle.1"));
				yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.GhostsBattle.2"));
				yield return chat.Close();
			} else {
				yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.GhostsBattle.3"));
				var result = FindEvent(map, ShipGhostsEvents, -1);
				if (result == 0) {
					yield return chat.Close();
					var alert = AlertPopup.Create(20, Localization.GetMessage("B3Chat.GhostsBattle.4"));
					while (alert) yield return null;
				} else if (result == 1) {
					yield return chat.SpeakRight("face_possessed", Localization.GetMessage("B3Chat.GhostsBattle.5"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.GhostsBattle.6"));
					yield return chat.Close();

					// The flag is set before the join runs, so the forced outcome cannot fire
					// again.
					Save.Current.Variables.Data["sea_possessed_joined"] = true;
					yield return map.script.JoinCommon("Possessed", 1, Localization.GetMessage("B3Chat.GhostsBattle.7"));
				} else if (result == 2) {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.GhostsBattle.8"));
					yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.GhostsBattle.9"));
					yield return chat.Close();

					Player.Current.HasCurse = true;
					Save.Current.Store();
					yield return map.ShowReward(Localization.GetMessage("B3Chat.GhostsBattle.10"), map.imagesBundle, "curse");
				} else if (result == 3) {
					yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.GhostsBattle.11"));
					yield return chat.Close();

					yield return map.script.AddItem(Progress.Current.GetGeneratedItem("sea_ghosts"), Localization.GetMessage("B3Chat.GhostsBattle.12"));
					Save.Current.Variables.Data["sea_ghosts_artefact_received"] = true;
				}
			}
		}

		/// <summary>
		/// Weighted draw. The excluded index and entries with a failing condition get weight 0.
		/// Example: CoreEvents with previousResult 2 gives weights 30, 30, 0, 30, for a total of
		/// 90. If r is 65, it drops to 35, then 5, passes the zero entry, and returns 3 because 5
		/// is below 30.
		/// </summary>
		static int FindEvent(SeaWorldMap map, Event[] events, int previousResult) {
			var probabilities = new int[events.Length];
			for (var i = 0; i < events.Length; i++) {
				if (i == previousResult || (events[i].condition != null && !events[i].condition(map))) {
					probabilities[i] = 0;
				} else {
					// Returning here means int.MaxValue is never added into the total, which could
					// otherwise overflow.
					if (events[i].weight == int.MaxValue) return i;
					probabilities[i] = events[i].weight;
				}
			}

			var total = 0;
			for (var i = 0; i < probabilities.Length; i++) total += probabilities[i];

			// Integer Random.Range excludes total, so r runs from 0 to total minus one.
			var r = UnityEngine.Random.Range(0, total);
			for (var i = 0; i < events.Length; i++) {
				if (r < probabilities[i]) return i;
				r -= probabilities[i];
			}

			// Reached only when no weight matched, as when every entry has weight 0. The fallback
			// then picks uniformly over all entries without checking their conditions.
			Debug.LogError("bad probs!!!");
			return UnityEngine.Random.Range(0, events.Length);
		}
	}
}
