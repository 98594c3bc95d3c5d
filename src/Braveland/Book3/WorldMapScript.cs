/*
 * Adds a map event script for this book: rejecting an assassin contract can award a medal item
 * once, with a chat before and after the item is given.
 */
using System.Collections;
using PPTech;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMapScript : global::WorldMapScript
    {
        public PPSpriteBundle imagesBundle;

        /// <summary>
        /// Returns the running reward coroutine so the caller can wait for it, or null when there
        /// is nothing to wait for.
        /// </summary>
        protected YieldInstruction CancelAssassinContract(NodeEvent e)
        {
            if (AchievementHelper.ReportContractRejected(e.name, e.node.name) &&
                !Braveland.GameData.Save.Current.Variables.Data.Bool("contract_reject_medal"))
            {
                // The flag is stored before the reward plays, so the medal is awarded at most once
                // per save.
                Braveland.GameData.Save.Current.Variables.Data["contract_reject_medal"] = true;
                Braveland.GameData.Save.Current.Store();
                return StartCoroutine(RewardRejectedAssassinContract());
            }
            return null;
        }
        
        /// <summary>
        /// Plays the chat line, gives the medal item with its message, then plays the closing chat
        /// line, each step waiting for the one before it.
        /// </summary>
        private IEnumerator RewardRejectedAssassinContract()
        {
            var chat = map.OpenChat();
            yield return chat.SpeakRight(
                "face_shipboy",
                Localization.GetMessage("B3Chat.RewardRejectedAssassinContract.1"), 0f);
            yield return chat.Close();

            yield return AddItem(
                Item.Find("AccessoryPKingMedal"),
                Localization.GetMessage("B3Chat.RewardRejectedAssassinContract.2"));

            chat = map.OpenChat();
            yield return chat.SpeakRight(
                "face_pirate",
                Localization.GetMessage("B3Chat.RewardRejectedAssassinContract.3"), 0f);
            yield return chat.Close();
        }
    }
}
