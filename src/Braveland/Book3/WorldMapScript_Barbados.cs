/*
 * Runs the scripted dialogues and small trades for the Barbados world map as coroutines that take
 * an event object. Most handlers open a chat through this.map.OpenChat, yield one line at a time
 * with a portrait key and a localized message, and then yield Close. Several handlers go further
 * after the chat: they enable a named event or script on the event's node, award an item, spell or
 * skill point, or take gold after a Yes/No PromptPopup, and then call Save.Current.Store.
 * ChatH4ContractGet and ChatH4NorthContractShamanChat share state through the save variable
 * "BountyBarbados": the shaman handler enables its Battle event only if the contract handler has
 * already set that flag. Three dialogues add a line when HasCreature("Possessed") is true, and
 * ChatH4WestJoinPossessed passes "Possessed" to JoinCommon.
 */
using LitJson;
using RalteNex;
using System.Collections;

namespace Braveland.Book3
{
    public class WorldMapScript_Barbados : WorldMapScript
    {
        /// <summary>
        /// Two lines are spoken with both portraits on the left, and then the chat is closed. Each
        /// step is yielded in turn, so the lines run in order and Close comes last.
        /// </summary>
        private IEnumerator ChatH4Arrival(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBarbados.Arrival.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.Arrival.2"));
            yield return chat.Close();
        }

        /// <summary>
        /// The goblin speaks from the right and the pirate replies from the left. No state is read
        /// or changed.
        /// </summary>
        private IEnumerator ChatH4WestGoblin(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_goblin", Localization.GetMessage("B3ChatBarbados.WestGoblin.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.WestGoblin.2"));
            yield return chat.Close();
        }

        /// <summary>
        /// Pure dialogue: two left-side lines and a close, with no flags or node changes.
        /// </summary>
        private IEnumerator ChatH4WestGhostBeforeObsessed(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBarbados.WestGhostBeforeObsessed.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.WestGhostBeforeObsessed.2"));
            yield return chat.Close();
        }

        /// <summary>
        /// Five lines alternate between the possessed speaker on the right and the crew on the
        /// left. The chat is closed before the join step that follows.
        /// </summary>
        private IEnumerator ChatH4WestJoinPossessed(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_possessed", Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.1"));
            yield return chat.SpeakRight("face_possessed", Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.2"));
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.3"));
            yield return chat.SpeakRight("face_possessed", Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.4"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.5"));
            yield return chat.Close();

            // JoinCommon runs only after Close, with the creature id "Possessed", the number 6 and
            // the sixth localized line. The later dialogues test HasCreature with this same id.
            yield return this.JoinCommon("Possessed", 6, Localization.GetMessage("B3ChatBarbados.WestJoinPossessed.6"));
        }

        /// <summary>
        /// Four-line exchange between the golem and the crew, then a close. The event is not
        /// touched.
        /// </summary>
        private IEnumerator ChatH4WestGolem(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_golem", Localization.GetMessage("B3ChatBarbados.WestGolem.1"));
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBarbados.WestGolem.2"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.WestGolem.3"));
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBarbados.WestGolem.4"));
            yield return chat.Close();
        }

        /// <summary>
        /// Offers the bounty contract. The flag is written and the save stored only on Yes; any
        /// other answer hands off to CancelAssassinContract instead.
        /// </summary>
        private IEnumerator ChatH4ContractGet(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBarbados.ContractGet.1"));
            yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBarbados.ContractGet.2"));
            yield return chat.SpeakRight("face_assassin_npc", Localization.GetMessage("B3ChatBarbados.ContractGet.3"));
            yield return chat.Close();

            // The prompt is built from 20 and the fourth ContractGet line. Yielding WaitForResult
            // makes sure popup.result is read only after the wait finishes.
            PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBarbados.ContractGet.4"));
            yield return popup.WaitForResult();
            // Only an explicit Yes takes the contract; any other popup result counts as a
            // refusal.
            if (popup.result != PromptPopupResult.Yes)
            {
                // CancelAssassinContract gets the same event object. The yield break after it
                // keeps the flag write and Store below from running on this path.
                yield return this.CancelAssassinContract(e);
                yield break;
            }

            // The flag is set before Store so the stored save contains it.
            // ChatH4NorthContractShamanChat reads this key with Bool to choose between enabling
            // its Battle event and cancelling.
            Braveland.GameData.Save.Current.Variables.Data["BountyBarbados"] = true;
            Braveland.GameData.Save.Current.Store();
        }

        /// <summary>
        /// The shaman speaks first on every path. Only after Close does the contract flag decide
        /// what happens to the node.
        /// </summary>
        private IEnumerator ChatH4NorthContractShamanChat(CustomEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_shaman", Localization.GetMessage("B3ChatBarbados.NorthContractShamanChat.1"));
            yield return chat.Close();

            // Without the BountyBarbados flag the node's Battle event is left unchanged and the
            // event is cancelled instead.
            if (Braveland.GameData.Save.Current.Variables.Data.Bool("BountyBarbados"))
            {
                // The result of FindEvent("Battle") is dereferenced directly, so this code relies
                // on the node having an event with that name.
                e.node.FindEvent("Battle").isEnabled = true;
            }
            else
            {
                e.Cancel();
                yield break;
            }
        }

        /// <summary>
        /// Pre-battle lines only. The reward is handled separately by
        /// ChatH4NorthContractShamanBattleOutro.
        /// </summary>
        private IEnumerator ChatH4NorthContractShamanBattle(BattleEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.NorthContractShamanBattle.1"));
            yield return chat.SpeakRight("face_shaman", Localization.GetMessage("B3ChatBarbados.NorthContractShamanBattle.2"));
            yield return chat.Close();
        }

        private IEnumerator ChatH4NorthContractShamanBattleOutro(BattleEvent e)
        {
            // The fulfilled contract is reported with the event's name and its node's name before
            // any reward is given.
            AchievementHelper.ReportContractFulfilled(e.name, e.node.name);

            GameData.Player player = GameData.Player.Current;
            // Adds one skill point, for example 3 available becomes 4. Store runs before the
            // reward is shown, so the save already holds the point while ShowReward is yielded.
            player.AvailableSkillPoints += 1;
            Braveland.GameData.Save.Current.Store();

            // The reward display uses the "ability_buy" image from imagesBundle with the label
            // "+1", which matches the single point added above.
            yield return this.map.ShowReward(Localization.GetMessage("B3ChatBarbados.NorthContractShamanBattleOutro.1"), this.imagesBundle, "ability_buy", "+1");
        }

        private IEnumerator ChatH4NorthGoblinBeer(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_goblin_beer", Localization.GetMessage("B3ChatBarbados.NorthGoblinBeer.1"));
            yield return chat.SpeakRight("face_goblin_beer", Localization.GetMessage("B3ChatBarbados.NorthGoblinBeer.2"));
            // The possessed creature's remark is inserted only when HasCreature("Possessed") is
            // true. Close runs either way.
            if (this.HasCreature("Possessed"))
            {
                yield return chat.SpeakLeft("face_possessed", Localization.GetMessage("B3ChatBarbados.NorthGoblinBeer.3"));
            }
            yield return chat.Close();
        }

        /// <summary>
        /// Three-line exchange with the orc. Nothing is enabled or stored.
        /// </summary>
        private IEnumerator ChatH4NorthBigOrc(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_orc", Localization.GetMessage("B3ChatBarbados.NorthBigOrc.1"));
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.NorthBigOrc.2"));
            yield return chat.SpeakRight("face_orc", Localization.GetMessage("B3ChatBarbados.NorthBigOrc.3"));
            yield return chat.Close();
        }

        private IEnumerator ChatH4NorthShop(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBarbados.NorthShop.1"));
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBarbados.NorthShop.2"));
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBarbados.NorthShop.3"));
            // The shop dialogue uses the same optional-line pattern as the goblin beer scene: a
            // fourth line only when "Possessed" is present.
            if (this.HasCreature("Possessed"))
            {
                yield return chat.SpeakLeft("face_possessed", Localization.GetMessage("B3ChatBarbados.NorthShop.4"));
            }
            yield return chat.Close();
        }

        private IEnumerator ChatH4NorthTrapGoblin(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_goblin_shooter", Localization.GetMessage("B3ChatBarbados.NorthTrapGoblin.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.NorthTrapGoblin.2"));
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBarbados.NorthTrapGoblin.3"));
            yield return chat.Close();

            // The node's Battle event is enabled only after the chat has closed, and on every run
            // of this handler.
            e.node.FindEvent("Battle").isEnabled = true;
        }

        private IEnumerator ChatH4EastSkeletonGuard(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBarbados.EastSkeletonGuard.1"));
            yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBarbados.EastSkeletonGuard.2"));
            // When "Possessed" is present, two extra lines are added: the possessed remark and the
            // skeleton's reply.
            if (this.HasCreature("Possessed"))
            {
                yield return chat.SpeakLeft("face_possessed", Localization.GetMessage("B3ChatBarbados.EastSkeletonGuard.3"));
                yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBarbados.EastSkeletonGuard.4"));
            }
            yield return chat.Close();
        }

        private IEnumerator ChatH4EastSkeletonChest(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.EastSkeletonChest.1"));
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBarbados.EastSkeletonChest.2"));
            yield return chat.Close();

            // The item is granted after the first chat closes. If the possessed remark is needed,
            // a new chat is opened for it.
            yield return this.AddItem("AccessoryPDeadHead", Localization.GetMessage("B3ChatBarbados.EastSkeletonChest.3"));

            if (this.HasCreature("Possessed"))
            {
                chat = this.map.OpenChat();
                yield return chat.SpeakLeft("face_possessed", Localization.GetMessage("B3ChatBarbados.EastSkeletonChest.4"));
                yield return chat.Close();
            }

            // The Chest script is enabled last, on both paths, after the item and any extra line.
            e.node.FindScript("Chest").isEnabled = true;
        }

        private IEnumerator ChatH4EastOgreBoss(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_ogre", Localization.GetMessage("B3ChatBarbados.EastOgreBoss.1"));
            yield return chat.SpeakLeft("face_cook", Localization.GetMessage("B3ChatBarbados.EastOgreBoss.2"));
            yield return chat.SpeakRight("face_ogre", Localization.GetMessage("B3ChatBarbados.EastOgreBoss.3"));
            yield return chat.Close();
        }

        private IEnumerator ChatH4EastOgreBossOutro(NodeEvent e)
        {
            // The boss defeat is reported first. An empty chat is then opened and closed before
            // the spell is granted.
            AchievementHelper.BossDefeated("ogre_dead");

            Chat chat = this.map.OpenChat();
            yield return chat.Close();

            // AddSpell is yielded before Store, so the save is written after the spell step
            // completes.
            yield return this.AddSpell("Pirate.Debuff", Localization.GetMessage("B3ChatBarbados.EastOgreBossOutro.1"));

            Braveland.GameData.Save.Current.Store();
        }

        private IEnumerator ChatH4EastSpiritBless(CustomEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_good_spirit", Localization.GetMessage("B3ChatBarbados.EastSpiritBless.1"));
            yield return chat.SpeakRight("face_good_spirit", Localization.GetMessage("B3ChatBarbados.EastSpiritBless.2"));
            yield return chat.Close();

            GameData.Player player = GameData.Player.Current;
            // An existing blessing ends the handler with a message and a cancel, before any prompt
            // or gold check.
            if (player.HasBlessing)
            {
                yield return this.map.ShowMessage(Localization.GetMessage("B3ChatBarbados.EastSpiritBless.3"));
                e.Cancel();
                yield break;
            }

            // The gold check comes after the prompt, so gold is only requested once the answer is
            // Yes.
            PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBarbados.EastSpiritBless.4"));
            yield return popup.WaitForResult();
            if (popup.result != PromptPopupResult.Yes)
            {
                e.Cancel();
                yield break;
            }

            // SpendGold(250) must return true to continue. On false, a message is shown, the event
            // is cancelled, and HasBlessing stays unset.
            if (!player.SpendGold(250))
            {
                yield return this.map.ShowMessage(Localization.GetMessage("B3ChatBarbados.EastSpiritBless.5"));
                e.Cancel();
                yield break;
            }

            player.HasBlessing = true;
            Braveland.GameData.Save.Current.Store();

            // The reward text comes from the B2ChatS2 message table instead of B3ChatBarbados. It
            // is shown with the "blessing" image and no label.
            yield return this.map.ShowReward(Localization.GetMessage("B2ChatS2.GoodGreedySpirit.5"), this.imagesBundle, "blessing", null);
            // StepBack is reached only on the paid path, after the blessing has been stored and
            // the reward shown.
            this.map.StepBack();
        }

        private IEnumerator ChatH4SouthSkeletonArcher(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            // These ellipsis lines are literal strings and are not looked up through Localization.
            yield return chat.SpeakRight("face_skeleton_archer", "...");
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.SouthSkeletonArcher.1"));
            yield return chat.SpeakRight("face_skeleton_archer", "... ... ...");
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.SouthSkeletonArcher.2"));
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.SouthSkeletonArcher.3"));
            yield return chat.Close();
        }

        /// <summary>
        /// The pirate portrait is shown on the right side here, unlike the other scenes where the
        /// pirate speaks from the left.
        /// </summary>
        private IEnumerator ChatH4SouthAltarFire(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_pirate", Localization.GetMessage("B3ChatBarbados.SouthAltarFire.1"));
            yield return chat.Close();
        }

        private IEnumerator ChatH4SouthEnt(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_ent", Localization.GetMessage("B3ChatBarbados.SouthEnt.1"));
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBarbados.SouthEnt.2"));
            yield return chat.SpeakRight("face_ent", Localization.GetMessage("B3ChatBarbados.SouthEnt.3"));
            yield return chat.Close();
        }

        private IEnumerator ChatH4SouthTavern(NodeEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBarbados.SouthTavern.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.SouthTavern.2"));
            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBarbados.SouthTavern.3"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBarbados.SouthTavern.4"));
            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBarbados.SouthTavern.5"));
            yield return chat.Close();
        }

        /// <summary>
        /// Unlike the blessing handler, this one has no check for an earlier purchase, so a Yes
        /// with enough gold always applies the bonus again.
        /// </summary>
        private IEnumerator ChatH4SouthDruid(CustomEvent e)
        {
            Chat chat = this.map.OpenChat();
            yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBarbados.SouthDruid.1"));
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBarbados.SouthDruid.2"));
            yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatBarbados.SouthDruid.3"));
            yield return chat.Close();

            GameData.Player player = GameData.Player.Current;

            PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatBarbados.SouthDruid.4"));
            yield return popup.WaitForResult();
            if (popup.result != PromptPopupResult.Yes)
            {
                e.Cancel();
                yield break;
            }

            // SpendGold(600) gates the purchase. On false, a message is shown, the event is
            // cancelled, and the bonus is left unchanged.
            if (!player.SpendGold(600))
            {
                yield return this.map.ShowMessage(Localization.GetMessage("B3ChatBarbados.SouthDruid.5"));
                e.Cancel();
                yield break;
            }

            // Adds to the stored value rather than replacing it: a current bonus of 0 becomes 50,
            // and a second purchase raises 50 to 100.
            Braveland.GameData.Save.Current.Variables.Data["HeroHealthBonus"] = Braveland.GameData.Save.Current.Variables.Data.Int("HeroHealthBonus") + 50;
            Braveland.GameData.Save.Current.Store();

            // StepBack runs only after the gold was spent and the save stored.
            this.map.StepBack();
        }
    }
}
