/*
 * Dialogue and reward coroutines for the Efa island map, each taking the event that triggered it.
 * Most open a chat with map.OpenChat, yield each SpeakLeft or SpeakRight so the lines play one
 * after another, and yield Close before doing anything else. A few also change game state.
 * Accepting the assassin contract stores the BountyEfa save variable, which the thief chat later
 * reads to enable or cancel its battle. The genie chat enables its node's Battle event, and the
 * cave quiz, contract outro and boss outro grant an item, skill points or a spell, with
 * Save.Current.Store persisting changes.
 */
using System.Collections;
using PPTech;
using UnityEngine;
using LitJson;
using Braveland.GameData;
using Braveland.Book3.GameData;
using Braveland.Book3;
using Player = Braveland.Book3.GameData.Player;
using Progress = Braveland.Book3.GameData.Progress;

namespace Braveland.Book3
{
    public class WorldMapScript_Efa : WorldMapScript 
    {
        IEnumerator ChatH6Arrival(NodeEvent e)
        {
            // Every following Speak and Close call goes through the chat returned here; yielding
            // each call makes the coroutine wait until that line has finished before the next one
            // starts.
            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatEfa.Arrival.1"));
            yield return chat.SpeakLeft("face_shipboy",   Localization.GetMessage("B3ChatEfa.Arrival.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6WestSmith(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_smith", Localization.GetMessage("B3ChatEfa.WestSmith.1"));
            yield return chat.SpeakRight("face_smith", Localization.GetMessage("B3ChatEfa.WestSmith.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6ContractGet(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatEfa.ContractGet.1"));
            yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatEfa.ContractGet.2"));
            yield return chat.Close();

            // Asking whether to accept the contract; any answer but Yes runs CancelAssassinContract
            // and ends here, so the BountyEfa flag is only set on acceptance.
            PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatEfa.ContractGet.3"));
            // The coroutine is suspended until the popup reports a result, so popup.result is only
            // read after the player has answered.
            yield return popup.WaitForResult();
            if (popup.result != PromptPopupResult.Yes)
            {
                // Yielding the cancel coroutine lets it run to its end before yield break stops
                // this one, so nothing after this branch executes.
                yield return CancelAssassinContract(e);
                yield break;
            }

            // The flag lives in the save's variables and is written to storage at once, so the
            // acceptance outlasts a reload; ChatH6WestThiefContractChat reads it back.
            Save.Current.Variables.Data["BountyEfa"] = true;
            Save.Current.Store();
        }
        
        /// <summary>
        /// Unlike the other handlers this one receives a CustomEvent, which it can cancel. The
        /// thief speaks first in every case, and only then does the saved contract flag decide
        /// whether the node's Battle event is switched on or the event is cancelled.
        /// </summary>
        IEnumerator ChatH6WestThiefContractChat(CustomEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_thief_king", Localization.GetMessage("B3ChatEfa.WestThiefContractChat.1"));
            yield return chat.Close();
            if (Save.Current.Variables.Data.Bool("BountyEfa"))
            {
                e.node.FindEvent("Battle").isEnabled = true;
            }
            else
            {
                e.Cancel();
                yield break;
            }
        }

        IEnumerator ChatH6WestThiefContractBattle(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatEfa.WestThiefContractBattle.1"));
            yield return chat.SpeakRight("face_thief_king", Localization.GetMessage("B3ChatEfa.WestThiefContractBattle.2"));
            yield return chat.SpeakRight("face_thief_king", Localization.GetMessage("B3ChatEfa.WestThiefContractBattle.3"));
            yield return chat.Close();
        }

        IEnumerator ChatH6WestThiefContractOutro(NodeEvent e)
        {
            // The fulfilled contract is reported with the event's and node's names, then two skill
            // points are added and stored before the reward popup is shown, so the points are
            // already saved while it is on screen. The "+2" label passed to ShowReward is separate
            // text and has to be changed along with the amount.
            AchievementHelper.ReportContractFulfilled(e.name, e.node.name);
            Player.Current.AvailableSkillPoints += 2;
            Save.Current.Store();
            yield return map.ShowReward(Localization.GetMessage("B3ChatEfa.WestThiefContractOutro.1"), imagesBundle, "ability_buy", "+2");
        }

        IEnumerator ChatH6WestGenie(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_jinn", Localization.GetMessage("B3ChatEfa.WestGenie.1"));
            yield return chat.SpeakRight("face_jinn", Localization.GetMessage("B3ChatEfa.WestGenie.2"));
            yield return chat.SpeakRight("face_jinn", Localization.GetMessage("B3ChatEfa.WestGenie.3"));
            yield return chat.Close();
            // The node's Battle event is enabled only after the chat has closed, so the fight
            // becomes available once the genie's three lines are done.
            e.node.FindEvent("Battle").isEnabled = true;
        }

        IEnumerator ChatH6WestBanditsBeforeCave(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3ChatEfa.WestBanditsBeforeCave.1"));
            yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3ChatEfa.WestBanditsBeforeCave.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6WestCave(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.1"));
            yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.2"));
            yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.3"));

            // Counts right answers to the three questions below, so it ends between 0 and 3.
            int correct = 0;

            // Each answer is checked by comparing chat.lastAnswer with a fixed index into the
            // options array given for that question: 0 for the first question, 2 for the second
            // and 1 for the third. Reordering an options array means changing the index it is
            // checked against.
            yield return chat.QuestionShuffle(Localization.GetMessage("B3ChatEfa.WestCave.4"), new string[] { Localization.GetMessage("B3ChatEfa.WestCave.5"), Localization.GetMessage("B3ChatEfa.WestCave.6"), Localization.GetMessage("B3ChatEfa.WestCave.7") });
            if (chat.lastAnswer == 0) correct++;
            yield return chat.QuestionShuffle(Localization.GetMessage("B3ChatEfa.WestCave.8"), new string[] { Localization.GetMessage("B3ChatEfa.WestCave.9"), Localization.GetMessage("B3ChatEfa.WestCave.10"), Localization.GetMessage("B3ChatEfa.WestCave.11") });
            if (chat.lastAnswer == 2) correct++;
            yield return chat.QuestionShuffle(Localization.GetMessage("B3ChatEfa.WestCave.12"), new string[] { Localization.GetMessage("B3ChatEfa.WestCave.13"), Localization.GetMessage("B3ChatEfa.WestCave.14"), Localization.GetMessage("B3ChatEfa.WestCave.15") });
            if (chat.lastAnswer == 1) correct++;

            // With only three questions, correct >= 3 means all three were right. Each branch
            // closes the chat itself, because the full-score branch must close it before the
            // achievement and item reward follow.
            if (correct >= 3)
            {
                yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.16"));
                yield return chat.Close();
                AchievementManager.ReportAchievement("chronicler");
                var item = Progress.Current.GetGeneratedItem("event_efa");
                // When no generated item comes back for "event_efa", the achievement is still
                // reported but no item is added.
                if (item)
                {
                    yield return AddItem(item, Localization.GetMessage("B3ChatEfa.WestCave.17"));
                }
            }
            else if (correct > 0)
            {
                // For 1 or 2 right answers the count goes into the message twice: as digits and as
                // a word form that PPText.Decline picks from the count. For example, correct = 2
                // fills the first placeholder with "2" and the second with whichever form Decline
                // returns for 2.
                yield return chat.SpeakRight("face_librarian", string.Format(Localization.GetMessage("B3ChatEfa.WestCave.18"), correct.ToString(), PPText.Decline(correct, Localization.GetMessage("B3ChatEfa.WestCave.19"), Localization.GetMessage("B3ChatEfa.WestCave.20"), string.Empty)));
                yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.21"));
                yield return chat.Close();
            }
            else
            {
                // Zero right answers leads only to a closing line, with no reward or achievement.
                yield return chat.SpeakRight("face_librarian", Localization.GetMessage("B3ChatEfa.WestCave.22"));
                yield return chat.Close();
            }
        }

        IEnumerator ChatH6NorthPyromancer(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_schoolar2", Localization.GetMessage("B3ChatEfa.NorthPyromancer.1"));
            yield return chat.SpeakRight("face_schoolar2", Localization.GetMessage("B3ChatEfa.NorthPyromancer.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6NorthSkeleton(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatEfa.NorthSkeleton.1"));
            yield return chat.SpeakLeft("face_shipboy",      Localization.GetMessage("B3ChatEfa.NorthSkeleton.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6NorthGuardian(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_guard",     Localization.GetMessage("B3ChatEfa.NorthGuardian.1"));
            yield return chat.SpeakLeft("face_shipboy",    Localization.GetMessage("B3ChatEfa.NorthGuardian.2"));
            yield return chat.SpeakRight("face_guard",     Localization.GetMessage("B3ChatEfa.NorthGuardian.3"));
            yield return chat.Close();
        }

        IEnumerator ChatH6NorthShop(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatEfa.NorthShop.1"));
            yield return chat.Close();
        }

        IEnumerator ChatH6NorthInfernal(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_infernal",   Localization.GetMessage("B3ChatEfa.NorthInfernal.1"));
            yield return chat.SpeakRight("face_schoolar",   Localization.GetMessage("B3ChatEfa.NorthInfernal.2"));
            yield return chat.SpeakRight("face_infernal",   Localization.GetMessage("B3ChatEfa.NorthInfernal.3"));
            yield return chat.Close();
        }

        IEnumerator ChatH6NorthJoinToughguy(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_toughguy",       Localization.GetMessage("B3ChatEfa.NorthJoinToughguy.1"));
            yield return chat.SpeakLeft("face_hero_captain",    Localization.GetMessage("B3ChatEfa.NorthJoinToughguy.2"));
            yield return chat.SpeakRight("face_toughguy",       Localization.GetMessage("B3ChatEfa.NorthJoinToughguy.3"));
            yield return chat.Close();
            // Adds 5 ToughGuy to the army and shows the join message.
            yield return JoinCommon("ToughGuy", 5, Localization.GetMessage("B3ChatEfa.NorthJoinToughguy.4"));
        }

        IEnumerator ChatH6SouthScoolar(NodeEvent e)
        {
            var chat = map.OpenChat();            
            yield return chat.SpeakRight("face_schoolar", Localization.GetMessage("B3ChatEfa.SouthScoolar.1"));
            yield return chat.SpeakRight("face_schoolar", Localization.GetMessage("B3ChatEfa.SouthScoolar.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6SouthMonk(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_monk",               Localization.GetMessage("B3ChatEfa.SouthMonk.1"));
            yield return chat.SpeakRight("face_monk",               Localization.GetMessage("B3ChatEfa.SouthMonk.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6SouthShop(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_pirate_trader",     Localization.GetMessage("B3ChatEfa.SouthShop.1"));
            yield return chat.SpeakRight("face_pirate_trader",     Localization.GetMessage("B3ChatEfa.SouthShop.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6SouthFireGolem(NodeEvent e)
        {
            var chat = map.OpenChat();
            // The golem's line is a literal ellipsis rather than a localized message.
            yield return chat.SpeakRight("face_golem_fire",     "...");
            yield return chat.SpeakLeft("face_shipboy",         Localization.GetMessage("B3ChatEfa.SouthFireGolem.1"));
            yield return chat.SpeakLeft("face_cannoneer",       Localization.GetMessage("B3ChatEfa.SouthFireGolem.2"));
            yield return chat.Close();
        }

        IEnumerator ChatH6SouthBoss(NodeEvent e)
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight("face_mage",       Localization.GetMessage("B3ChatEfa.SouthBoss.1"));
            yield return chat.SpeakRight("face_mage",       Localization.GetMessage("B3ChatEfa.SouthBoss.2"));
            yield return chat.SpeakRight("face_mage",       Localization.GetMessage("B3ChatEfa.SouthBoss.3"));
            yield return chat.SpeakRight("face_mage",       Localization.GetMessage("B3ChatEfa.SouthBoss.4"));
            yield return chat.SpeakLeft("face_daredevil",    Localization.GetMessage("B3ChatEfa.SouthBoss.5"));
            yield return chat.SpeakRight("face_mage",       Localization.GetMessage("B3ChatEfa.SouthBoss.6"));
            yield return chat.Close();
        }

        IEnumerator ChatH6SouthBossOutro(NodeEvent e)
        {
            // The boss defeat is reported and the spell granted with its message before the save
            // is stored, so the spell is part of what gets saved.
            AchievementHelper.BossDefeated("mage_dead");
            yield return AddSpell("Pirate.Cannonade", Localization.GetMessage("B3ChatEfa.SouthBossOutro.1"));
            Save.Current.Store();
        }
    } 
}
