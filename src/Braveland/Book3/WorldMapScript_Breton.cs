/*
 * Drives the scripted events of the Breton world map as coroutines that the map steps through
 * frame by frame. Each handler opens a chat through map.OpenChat, yields every line so they play
 * in order, and yields Close before anything else happens. Some handlers then ask a yes/no
 * question with PromptPopup, cancel the incoming event, switch other events on the same node on or
 * off by name, or grant gold, spells, items and map rewards. Handlers share state through
 * Save.Current.Variables.Data: ChatH3ContractGet writes the "BountyBreton" flag and
 * ChatH3ContractMercenaryChat reads it, so the contract has to be accepted before the mercenary
 * fight can open. Each handler that changes saved data calls Save.Current.Store before showing its
 * reward popup.
 */
using System.Collections;
using Braveland.Book3.GameData;
using Braveland.GameData;
using PPTech;
using UnityEngine;
using Progress = Braveland.Book3.GameData.Progress;

namespace Braveland.Book3
{
	/// <summary>
	/// map, JoinCommon, AddItem, AddSpell, CancelAssassinContract and attributeRewardsBundle are
	/// not declared in this class, and the handlers below depend on them; mapBundle supplies the
	/// sprites for both map rewards in the second-wave outro.
	/// </summary>
	public class WorldMapScript_Breton : WorldMapScript
	{
		// bundles

		public PPSpriteBundle mapBundle;

		// events handlers

		// h3
		private IEnumerator ChatH3Arrival(NodeEvent e)
		{
			// The chat object is kept only for this dialogue, and the coroutine waits on each
			// SpeakLeft or SpeakRight, so the next line appears only after the one before it
			// finishes.
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_goblin_shop", Localization.GetMessage("B3ChatBreton.Arrival.1"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.Arrival.2"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.Arrival.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3CookJoin(NodeEvent e)
		{
			var chat = map.OpenChat();
			// Lines alternate between SpeakRight for the cook and SpeakLeft for the captain, which
			// places each portrait on its own side of the chat window.
			yield return chat.SpeakRight("face_cook", Localization.GetMessage("B3ChatBreton.CookJoin.1"));
			yield return chat.SpeakRight("face_cook", Localization.GetMessage("B3ChatBreton.CookJoin.2"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.CookJoin.3"));
			yield return chat.SpeakRight("face_cook", Localization.GetMessage("B3ChatBreton.CookJoin.4"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.CookJoin.5"));
			yield return chat.SpeakRight("face_cook", Localization.GetMessage("B3ChatBreton.CookJoin.6"));
			yield return chat.Close();
			// JoinCommon starts only after the chat has closed and receives the seventh CookJoin
			// message as its text, so that message is shown outside the dialogue window.
			yield return JoinCommon("Cook", 4, Localization.GetMessage("B3ChatBreton.CookJoin.7"));
		}

		// h3
		private IEnumerator ChatH3WestPeasantBeforeTavern(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_peasant", Localization.GetMessage("B3ChatBreton.WestPeasantBeforeTavern.1"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.WestPeasantBeforeTavern.2"));
			yield return chat.SpeakRight("face_peasant", Localization.GetMessage("B3ChatBreton.WestPeasantBeforeTavern.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3ContractGet(CustomEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBreton.ContractGet.1"));
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBreton.ContractGet.2"));
			yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBreton.ContractGet.3"));
			yield return chat.Close();
			// The player is asked whether to accept the contract, in a prompt at z 20.
			var popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBreton.ContractGet.4"));
			// The coroutine waits here until the player answers, so nothing below runs while the
			// prompt is open.
			yield return popup.WaitForResult();
			// Only an explicit Yes accepts the contract and sets the bounty flag. Any other result
			// cancels it.
			if (popup.result != PromptPopupResult.Yes)
			{
				// CancelAssassinContract gets the same CustomEvent, and this handler waits for it
				// to finish.
				yield return CancelAssassinContract(e);
			}
			else
			{
				// The flag is written and then stored right away, so the accepted contract
				// survives a reload. ChatH3ContractMercenaryChat checks this flag before it opens
				// the fight.
				Save.Current.Variables.Data["BountyBreton"] = true;
				Save.Current.Store();
			}
		}

		// h3
		private IEnumerator ChatH3ContractMercenaryChat(CustomEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBreton.ContractMercenaryChat.1"));
			yield return chat.Close();
			// The mercenary's line always plays, but the fight opens only if the bounty flag reads
			// true. In that case the node's event named "Battle" is enabled; otherwise the
			// mercenary event is cancelled and the coroutine ends.
			if (Save.Current.Variables.Data.Bool("BountyBreton"))
			{
				// FindEvent looks the battle up by name on the node that raised this event, so
				// renaming that event on the map node would break this line.
				e.node.FindEvent("Battle").isEnabled = true;
			}
			else
			{
				e.Cancel();
				yield break;
			}
		}

		// h3
		private IEnumerator ChatH3ContractMercenaryBattle(BattleEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.ContractMercenaryBattle.1"));
			yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBreton.ContractMercenaryBattle.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3ContractMercenaryBattleOutro(BattleEvent e)
		{
			// The fulfilled contract is reported with the event's name and its node's name before
			// any item is handed out, so the report is made even when no item is granted.
			AchievementHelper.ReportContractFulfilled(e.name, e.node.name);
			// The generated item is looked up by the key "headhunt1". AddItem runs only when the
			// lookup gives a truthy item; otherwise the handler ends with no reward.
			var item = Progress.Current.GetGeneratedItem("headhunt1");
			if (item)
				yield return AddItem(item, Localization.GetMessage("B3ChatBreton.ContractMercenaryBattleOutro.1"));
		}

		// h3
		private IEnumerator ChatH3CenterTavern(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBreton.CenterTavern.1"));
			yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBreton.CenterTavern.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3CenterAngrySmith(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_smith", Localization.GetMessage("B3ChatBreton.CenterAngrySmith.1"));
			yield return chat.SpeakRight("face_smith", Localization.GetMessage("B3ChatBreton.CenterAngrySmith.2"));
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBreton.CenterAngrySmith.3"));
			yield return chat.SpeakRight("face_smith", Localization.GetMessage("B3ChatBreton.CenterAngrySmith.4"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3EastKingsGuard(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_footman", Localization.GetMessage("B3ChatBreton.EastKingsGuard.1"));
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBreton.EastKingsGuard.2"));
			yield return chat.SpeakRight("face_footman", Localization.GetMessage("B3ChatBreton.EastKingsGuard.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3EastBossFirstWave(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_knight", Localization.GetMessage("B3ChatBreton.EastBossFirstWave.1"));
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossFirstWave.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3EastBossFirstWaveOutro(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.Close();
			// The two battle events act as a sequence on one node. After the first wave ends,
			// "Battle01" is turned off and "Battle02" is turned on, so the node's next battle is
			// the second wave.
			e.node.FindEvent("Battle01").isEnabled = false;
			e.node.FindEvent("Battle02").isEnabled = true;
		}

		// h3
		private IEnumerator ChatH3EastBossSecondWave(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossSecondWave.1"));
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossSecondWave.2"));
			yield return chat.SpeakRight("face_knight", Localization.GetMessage("B3ChatBreton.EastBossSecondWave.3"));
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossSecondWave.4"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3EastBossSecondWaveOutro(NodeEvent e)
		{
			// The boss kill is reported under "kings_guard_dead" before any reward or dialogue.
			AchievementHelper.BossDefeated("kings_guard_dead");

			// The coroutine waits for the AddSpell presentation to finish, and the save is stored
			// straight after, so the learned spell is kept even if the long dialogue below is
			// interrupted.
			yield return AddSpell("Pirate.Heal", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.1"));
			Save.Current.Store();

			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.2"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.3"));
			yield return chat.SpeakRight("face_crazy_king", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.4"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.5"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.6"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.7"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.8"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.9"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.10"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.11"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.12"));
			yield return chat.Close();

			// The flag is stored before ShowReward, so the map piece is already saved while its
			// reward popup is on screen.
			Save.Current.Variables.Data["map_piece_2"] = true;
			Save.Current.Store();
			yield return map.ShowReward(Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.13"), mapBundle, "items_map_piece");

			// A fresh chat is opened because the previous one was closed before the reward popup.
			chat = map.OpenChat();
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.14"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.15"));
			yield return chat.SpeakRight("face_captain_02", Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.16"));
			yield return chat.Close();

			// The outro ends with the same order of steps as the map piece: set the flag, store
			// the save, then show the "items_map" reward from mapBundle.
			Save.Current.Variables.Data["sea_norfolk"] = true;
			Save.Current.Store();
			yield return map.ShowReward(Localization.GetMessage("B3ChatBreton.EastBossSecondWaveOutro.17"), mapBundle, "items_map");
		}

		// h3
		private IEnumerator ChatH3WestScouts(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_scout", Localization.GetMessage("B3ChatBreton.WestScouts.1"));
			yield return chat.SpeakRight("face_scout", Localization.GetMessage("B3ChatBreton.WestScouts.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3NorthGolems(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_golem", Localization.GetMessage("B3ChatBreton.NorthGolems.1"));
			yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBreton.NorthGolems.2"));
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBreton.NorthGolems.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3NorthStargazer(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage("B3ChatBreton.NorthStargazer.1"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.NorthStargazer.2"));
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage("B3ChatBreton.NorthStargazer.3"));
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage("B3ChatBreton.NorthStargazer.4"));
			yield return chat.SpeakRight("face_stargazer", Localization.GetMessage("B3ChatBreton.NorthStargazer.5"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3NorthShop(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBreton.NorthShop.1"));
			yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBreton.NorthShop.2"));
			yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBreton.NorthShop.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthSkeletonWithHelmet(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBreton.SouthSkeletonWithHelmet.1"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.SouthSkeletonWithHelmet.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthArbalesters(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_arbalester", Localization.GetMessage("B3ChatBreton.SouthArbalesters.1"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.SouthArbalesters.2"));
			yield return chat.SpeakRight("face_arbalester", Localization.GetMessage("B3ChatBreton.SouthArbalesters.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthWolves(NodeEvent e)
		{
			var chat = map.OpenChat();
			// The wolf's line is the literal "..." and is not looked up in Localization, so it is
			// the same in every language.
			yield return chat.SpeakRight("face_wolf", "...");
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBreton.SouthWolves.1"));
			yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBreton.SouthWolves.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthBanditsInForest(BattleEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_archer_bandit", Localization.GetMessage("B3ChatBreton.SouthBanditsInForest.1"));
			yield return chat.SpeakRight("face_archer_bandit", Localization.GetMessage("B3ChatBreton.SouthBanditsInForest.2"));
			yield return chat.Close();

			// Agreeing keeps the battle going. Any other result cancels the BattleEvent, and the
			// coroutine stops so no further steps run.
			var popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBreton.SouthBanditsInForest.3"));
			yield return popup.WaitForResult();
			if (popup.result != PromptPopupResult.Yes)
			{
				e.Cancel();
				yield break;
			}
		}

		// h3
		private IEnumerator ChatH3SouthBankDefenders(BattleEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_guard", Localization.GetMessage("B3ChatBreton.SouthBankDefenders.1"));
			yield return chat.Close();

			// This follows the same rule as the forest bandits: only Yes lets the bank defenders'
			// battle start, and any other answer cancels it.
			var popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBreton.SouthBankDefenders.2"));
			yield return popup.WaitForResult();
			if (popup.result != PromptPopupResult.Yes)
			{
				e.Cancel();
				yield break;
			}
		}

		// h3
		private IEnumerator ChatH3SouthBankDefendersOutro(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.1"));
			yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.2"));
			yield return chat.Close();

			var popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.3"));
			yield return popup.WaitForResult();
			// The message numbers are not in order across the branches. Message 4 goes with the
			// Yes path further down, while messages 5 to 9 play here when the answer is anything
			// other than Yes.
			if (popup.result != PromptPopupResult.Yes)
			{
				// A non-Yes answer reports the "greedy" achievement before the extra dialogue
				// plays.
				AchievementManager.ReportAchievement("greedy");

				chat = map.OpenChat();
				yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.5"));
				yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.6"));
				yield return chat.SpeakRight("face_infernal", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.7"));
				yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.8"));
				yield return chat.SpeakRight("face_infernal", Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.9"));
				yield return chat.Close();
				// The refusal branch moves the node from "Battle01" to "Battle02", then exits
				// early, so the gold reward below is skipped.
				e.node.FindEvent("Battle01").isEnabled = false;
				e.node.FindEvent("Battle02").isEnabled = true;
				yield break;
			}

			// Only a Yes answer reaches this point. It adds 1000 gold and saves before the chest
			// reward from attributeRewardsBundle is shown.
			Save.Current.Player.AddGold(1000);
			Save.Current.Store();
			yield return map.ShowReward(Localization.GetMessage("B3ChatBreton.SouthBankDefendersOutro.4"), attributeRewardsBundle, "chest");
		}

		// h3
		private IEnumerator ChatH3SouthScouts(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_scout", Localization.GetMessage("B3ChatBreton.SouthScouts.1"));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBreton.SouthScouts.2"));
			yield return chat.SpeakRight("face_scout", Localization.GetMessage("B3ChatBreton.SouthScouts.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthPirateTrader(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatBreton.SouthPirateTrader.1"));
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatBreton.SouthPirateTrader.2"));
			yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatBreton.SouthPirateTrader.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthArchers(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_archer", Localization.GetMessage("B3ChatBreton.SouthArchers.1"));
			yield return chat.SpeakRight("face_archer", Localization.GetMessage("B3ChatBreton.SouthArchers.2"));
			yield return chat.SpeakRight("face_archer", Localization.GetMessage("B3ChatBreton.SouthArchers.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthNeophytes(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_neophyte", Localization.GetMessage("B3ChatBreton.SouthNeophytes.1"));
			yield return chat.SpeakRight("face_neophyte", Localization.GetMessage("B3ChatBreton.SouthNeophytes.2"));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBreton.SouthNeophytes.3"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthTemple(NodeEvent e)
		{
			var chat = map.OpenChat();
			yield return chat.SpeakRight("face_monk", Localization.GetMessage("B3ChatBreton.SouthTemple.1"));
			yield return chat.SpeakRight("face_monk", Localization.GetMessage("B3ChatBreton.SouthTemple.2"));
			yield return chat.Close();
		}

		// h3
		private IEnumerator ChatH3SouthGhostShip(CustomEvent e)
		{
			// The chat is opened and closed with no lines spoken before the prompt appears.
			var chat = map.OpenChat();
			yield return chat.Close();
			var popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBreton.SouthGhostShip.1"));
			yield return popup.WaitForResult();
			// Unlike the other prompts, this one tests for Yes directly. Yes enables the node's
			// "Battle" event, and any other result cancels the CustomEvent.
			if (popup.result == PromptPopupResult.Yes)
			{
				e.node.FindEvent("Battle").isEnabled = true;
			}
			else
			{
				e.Cancel();
				yield break;
			}
		}

		// h3
		private IEnumerator ChatH3SouthGhostShipComplete(BattleEvent e)
		{
			// The reward is the generated item with the key "event_breton". As with the contract
			// reward, AddItem is skipped when the lookup gives no truthy item.
			var item = Progress.Current.GetGeneratedItem("event_breton");
			if (item)
				yield return AddItem(item, Localization.GetMessage("B3ChatBreton.SouthGhostShipComplete.1"));
		}
	}
}
