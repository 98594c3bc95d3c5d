/*
 * Scripted world-map sequences for one region, each written as a coroutine that receives the event
 * that triggered it. Most open a chat through map.OpenChat, yield each localized line in turn and
 * then yield Close, so whoever runs the coroutine waits for the whole exchange. A few also change
 * the save. The contract offer writes BountyNorfolk, and the ice guard's chat reads it to choose
 * between enabling the node's Battle event and cancelling itself. That battle's outro reports the
 * contract and hands out a generated item. The boss outro grants a spell, sets region flags,
 * stores the save twice and shows a map-piece reward drawn from mapBundle.
 */
using UnityEngine;
using System.Collections;
using PPTech;
using Braveland.GameData;
using Braveland.Tiles;

namespace Braveland.Book3 {
	public class WorldMapScript_Norfolk : WorldMapScript {
		/// <summary>
		/// Read only by ChatH5NorthBossOutro, which passes it to map.ShowReward together with the
		/// sprite name items_map_piece.
		/// </summary>
		public PPSpriteBundle mapBundle;

		/// <summary>
		/// Every Speak call is yielded, so each line finishes before the next begins, and Close is
		/// yielded last, so the coroutine ends only after the chat is shut. The first argument
		/// names a portrait and the second is text looked up by key; the other chat coroutines in
		/// this class follow the same pattern.
		/// </summary>
		IEnumerator ChatH5Arrival(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage( "B3ChatNorfolk.Arrival.1" ));
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.Arrival.2" ));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatNorfolk.Arrival.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestCanoneer(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestCanoneer.1" ));
			yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestCanoneer.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestCanoneerOutro(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestCanoneerOutro.1" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.WestCanoneerOutro.2" ));
			yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestCanoneerOutro.3" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.WestCanoneerOutro.4" ));
			yield return chat.Close();
			// The join step starts only once the chat has closed, so the two never overlap; the
			// creature name and the count 4 are passed through as given.
			yield return JoinCommon("Cannoneer",4, Localization.GetMessage( "B3ChatNorfolk.WestCanoneerOutro.5" ));
		}

		IEnumerator ChatH5WestSnowWolf(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_wolf_snow", Localization.GetMessage( "B3ChatNorfolk.WestSnowWolf.1" ));
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage( "B3ChatNorfolk.WestSnowWolf.2" ));
			yield return chat.SpeakLeft("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestSnowWolf.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestFire(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage( "B3ChatNorfolk.WestFire.1" ));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatNorfolk.WestFire.2" ));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatNorfolk.WestFire.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestIceGoblin(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_goblin_ice", Localization.GetMessage( "B3ChatNorfolk.WestIceGoblin.1" ));
			yield return chat.SpeakLeft ("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.WestIceGoblin.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestAssasin(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_assasin", Localization.GetMessage( "B3ChatNorfolk.WestAssasin.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.WestAssasin.2" ));
			yield return chat.SpeakRight("face_assasin", Localization.GetMessage( "B3ChatNorfolk.WestAssasin.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5WestShopArtifact(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage( "B3ChatNorfolk.WestShopArtifact.1" ));
			yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage( "B3ChatNorfolk.WestShopArtifact.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5SouthIceArcher(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_archer_ice", Localization.GetMessage( "B3ChatNorfolk.SouthIceArcher.1" ));
			yield return chat.SpeakRight("face_archer_ice", Localization.GetMessage( "B3ChatNorfolk.SouthIceArcher.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5SouthTavern(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage( "B3ChatNorfolk.SouthTavern.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.SouthTavern.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5SouthScout(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_scout", Localization.GetMessage( "B3ChatNorfolk.SouthScout.1" ));
			yield return chat.SpeakRight("face_scout", Localization.GetMessage( "B3ChatNorfolk.SouthScout.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5SouthPirateAndCannons(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage( "B3ChatNorfolk.SouthPirateAndCannons.1" ));
			yield return chat.SpeakLeft ("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.SouthPirateAndCannons.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5SouthArbalesters(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_arbalester", Localization.GetMessage( "B3ChatNorfolk.SouthArbalesters.1" ));
			yield return chat.SpeakRight("face_arbalester", Localization.GetMessage( "B3ChatNorfolk.SouthArbalesters.2" ));
			yield return chat.Close();
		}

		/// <summary>
		/// Offers the bounty contract. Any answer but Yes cancels it through CancelAssassinContract.
		/// Yes marks the contract accepted and saves at once, so the flag outlives a quit before the
		/// guard fight.
		/// </summary>
		IEnumerator ChatH5SouthContractGet(CustomEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage( "B3ChatNorfolk.SouthContractGet.1" ));
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage( "B3ChatNorfolk.SouthContractGet.2" ));
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage( "B3ChatNorfolk.SouthContractGet.3" ));
			yield return chat.Close();

			// WaitForResult keeps this coroutine paused until the player answers, so neither
			// branch below runs before a choice exists. The number 20 is passed to Create as
			// given.
			PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage( "B3ChatNorfolk.SouthContractGet.4" ));
			yield return popup.WaitForResult();
			if (popup.result != PromptPopupResult.Yes) {
				// The same CustomEvent is handed on, so the cancel logic acts on the event that
				// opened this offer.
				yield return CancelAssassinContract(e);
			} else {
				// This is the flag ChatH5NorthContractIceGuardChat reads; unless it reads true
				// there, the guard's battle is never enabled.
				Save.Current.Variables.Data["BountyNorfolk"] = true;
				Save.Current.Store();
			}
		}


		IEnumerator ChatH5EastElementalist(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_elementalist", Localization.GetMessage( "B3ChatNorfolk.EastElementalist.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.EastElementalist.2" ));
			yield return chat.SpeakRight("face_elementalist", Localization.GetMessage( "B3ChatNorfolk.EastElementalist.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastGuild(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft ("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.EastGuild.1" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastOrc(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_orc", Localization.GetMessage( "B3ChatNorfolk.EastOrc.1" ));
			yield return chat.SpeakRight("face_orc", Localization.GetMessage( "B3ChatNorfolk.EastOrc.2" ));
			yield return chat.SpeakLeft ("face_daredevil", Localization.GetMessage( "B3ChatNorfolk.EastOrc.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastYeti(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_yeti", Localization.GetMessage( "B3ChatNorfolk.EastYeti.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.EastYeti.2" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.EastYeti.3" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.EastYeti.4" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.EastYeti.5" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastStargazer(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage( "B3ChatNorfolk.EastStargazer.1" ));
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage( "B3ChatNorfolk.EastStargazer.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastHealers(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_healer", Localization.GetMessage( "B3ChatNorfolk.EastHealers.1" ));
			yield return chat.SpeakRight("face_footman", Localization.GetMessage( "B3ChatNorfolk.EastHealers.2" ));
			yield return chat.SpeakRight("face_healer", Localization.GetMessage( "B3ChatNorfolk.EastHealers.3" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastSmith(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_smith", Localization.GetMessage( "B3ChatNorfolk.EastSmith.1" ));
			yield return chat.SpeakRight("face_smith", Localization.GetMessage( "B3ChatNorfolk.EastSmith.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH5EastShopPirateTrick(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage( "B3ChatNorfolk.EastShopPirateTrick.1" ));
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage( "B3ChatNorfolk.EastShopPirateTrick.2" ));
			yield return chat.Close();
		}



		IEnumerator ChatH5NorthIceGolem(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_golem_snow", Localization.GetMessage( "B3ChatNorfolk.NorthIceGolem.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatNorfolk.NorthIceGolem.2" ));
			yield return chat.Close();
		}

		/// <summary>
		/// The guard's line always plays first; the save is checked only afterwards, so a player
		/// without the contract still sees the dialogue.
		/// </summary>
		IEnumerator ChatH5NorthContractIceGuardChat(CustomEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_guardian_snow", Localization.GetMessage( "B3ChatNorfolk.NorthContractIceGuardChat.1" ));
			yield return chat.Close();

			// With the contract accepted, the node's Battle event is switched on so the fight can
			// follow; otherwise this custom event is cancelled and the battle stays as it was.
			if (Save.Current.Variables.Data.Bool("BountyNorfolk")) {
				e.node.FindEvent("Battle").isEnabled = true;
			} else {
				e.Cancel();
			}
		}

		/// <summary>
		/// Intro lines for the contract fight; it carries no state changes of its own.
		/// </summary>
		IEnumerator ChatH5NorthContractIceGuardBattle(BattleEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.NorthContractIceGuardBattle.1" ));
			yield return chat.SpeakRight("face_guardian_snow", Localization.GetMessage( "B3ChatNorfolk.NorthContractIceGuardBattle.2" ));
			yield return chat.Close();
		}

		/// <summary>
		/// The achievement report uses the event's and node's names and happens before the item
		/// lookup, so it is made even when no item comes back. If GetGeneratedItem returns null,
		/// nothing is added and the coroutine ends without yielding.
		/// </summary>
		IEnumerator ChatH5NorthContractIceGuardBattleOutro(BattleEvent e) {
			AchievementHelper.ReportContractFulfilled(e.name, e.node.name);
			Item item = GameData.Progress.Current.GetGeneratedItem("headhunt2");
			if (item != null) {
				yield return AddItem(item, Localization.GetMessage( "B3ChatNorfolk.NorthContractIceGuardBattleOutro.1" ));
			}
		}

		IEnumerator ChatH5NorthBoss(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatNorfolk.NorthBoss.1" ));
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBoss.2" ));
			yield return chat.SpeakLeft ("face_cannoneer", Localization.GetMessage( "B3ChatNorfolk.NorthBoss.3" ));
			yield return chat.Close();
		}

		/// <summary>
		/// Achievement and spell are granted and stored before any dialogue, so a quit during the
		/// jarl's lines keeps them.
		/// </summary>
		IEnumerator ChatH5NorthBossOutro(NodeEvent e) {
			AchievementHelper.BossDefeated("jarl_dead");
			yield return AddSpell("Pirate.Inspiration", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.1" ));
			Save.Current.Store();

			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.2" ));
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.3" ));
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.4" ));
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.5" ));
			yield return chat.Close();

			// Both flags are written and stored before the reward popup, so the map piece counts
			// as owned even if the player leaves during the reward.
			Save.Current.Variables.Data["sea_tanos"] = true;
			Save.Current.Variables.Data["map_piece_3"] = true;
			Save.Current.Store();

			// The reward draws its icon from mapBundle under the sprite name items_map_piece; the
			// last argument is left empty.
			yield return map.ShowReward(Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.6" ), mapBundle, "items_map_piece", string.Empty);
			// A fresh chat is opened because the earlier one was closed before the flags and the
			// reward.
			chat = map.OpenChat();
			yield return chat.SpeakRight("face_jarl", Localization.GetMessage( "B3ChatNorfolk.NorthBossOutro.7" ));
			yield return chat.Close();
		}


	}
}
