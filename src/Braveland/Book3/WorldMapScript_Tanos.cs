/*
 * Defines the dialogue coroutines for one Book 3 world-map location, each taking the event that
 * fired it and running to completion over several frames. Most follow one pattern: open a chat
 * through the inherited map, yield each localized line so the next waits for the previous one,
 * then yield the close. A few do more. The ghost-ship prompt turns on a node's "Battle" event or
 * cancels the event. Two outros hand out a reward item or play a sound with a screen shake. The
 * boss outro reports achievements, records completion, saves and loads the closing screen.
 */
using System.Collections;
using UnityEngine;
using RalteNex;
using Braveland.GameData;

namespace Braveland.Book3 {
/// <summary>
/// Only private coroutines are declared here, with nothing stored between calls; each reads what it
/// needs from its event argument, the inherited map and global game data.
/// </summary>
public class WorldMapScript_Tanos : WorldMapScript {

    /// <summary>
    /// Arrival dialogue spoken only by party portraits. Throughout this file SpeakLeft is used for
    /// the captain and crew faces and SpeakRight for the other characters they meet.
    /// </summary>
    IEnumerator ChatH7Arrival (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatTanos.Arrival.1"));
        yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatTanos.Arrival.2"));
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.Arrival.3"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7WestZombie (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakRight("face_zombie", Localization.GetMessage("B3ChatTanos.WestZombie.1"));
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.WestZombie.2"));
        yield return chat.SpeakRight("face_zombie", Localization.GetMessage("B3ChatTanos.WestZombie.3"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7WestSkeleton (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakRight("face_skeleton", Localization.GetMessage("B3ChatTanos.WestSkeleton.1"));
        yield return chat.SpeakRight("face_skeleton", Localization.GetMessage("B3ChatTanos.WestSkeleton.2"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7WestGolem (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakLeft("face_cannoneer", Localization.GetMessage("B3ChatTanos.WestGolem.1"));
        yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatTanos.WestGolem.2"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7WestGuild (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatTanos.WestGuild.1"));
        yield return chat.SpeakRight("face_elementalist", Localization.GetMessage("B3ChatTanos.WestGuild.2"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7SouthSkeletonHard (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatTanos.SouthSkeletonHard.1"));
        yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatTanos.SouthSkeletonHard.2"));
        yield return chat.Close ();
    }

    /// <summary>
    /// Unlike its neighbours this takes a CustomEvent, whose node and Cancel() are used after the
    /// dialogue to decide whether the encounter goes ahead.
    /// </summary>
    IEnumerator ChatH7SouthGhostShip (CustomEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatTanos.SouthGhostShip.1"));
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.SouthGhostShip.2"));
        yield return chat.Close();
        // The player picks yes or no after the chat has closed, in a prompt at z 20.
        PromptPopup popup = PromptPopup.Create(20, Localization.GetMessage("B3ChatTanos.SouthGhostShip.3"));
        yield return popup.WaitForResult();
        // Yes enables the node's event named "Battle". Any other result cancels the triggering
        // event and ends the coroutine, so the battle event stays in whatever enabled state it
        // already had.
        if (popup.result == PromptPopupResult.Yes) {
            e.node.FindEvent("Battle").isEnabled = true;
        } else {
            e.Cancel();
            yield break;
        }
    }

    IEnumerator ChatH7SouthGhostShipOutro (NodeEvent e) {
        // Looks up the item generated under the key "event_tanos" in the current progress data;
        // when the lookup tests false, no reward dialog is shown and the coroutine ends without
        // yielding.
        Item item = GameData.Progress.Current.GetGeneratedItem("event_tanos");
        if (item) {
            // Waits for the inherited AddItem helper, which receives the item together with a
            // localized message.
            yield return this.AddItem(item, Localization.GetMessage("B3ChatTanos.SouthGhostShipOutro.1"));
        }
    }

    IEnumerator ChatH7SouthGhost (NodeEvent e) {
        Chat chat = map.OpenChat ();
        yield return chat.SpeakRight("face_ghost", Localization.GetMessage("B3ChatTanos.SouthGhost.1"));
        yield return chat.SpeakRight("face_ghost", Localization.GetMessage("B3ChatTanos.SouthGhost.2"));
        yield return chat.Close ();
    }

    IEnumerator ChatH7SouthPirateTrick (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatTanos.SouthPirateTrick.1"));
        yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatTanos.SouthPirateTrick.2"));
        yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatTanos.SouthPirateTrick.3"));
        // The two extra lines run only when the party has a creature named "ToughGuy"; otherwise
        // the trader's three lines go straight to the close.
        if (HasCreature("ToughGuy")) {
            yield return chat.SpeakLeft("face_toughguy", Localization.GetMessage("B3ChatTanos.SouthPirateTrick.4"));
            yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatTanos.SouthPirateTrick.5"));
        }
        yield return chat.Close();
    }

    IEnumerator ChatH7SouthBigBadWolf (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatTanos.SouthBigBadWolf.1"));
        yield return chat.Close();
    }

    /// <summary>
    /// Opens a chat and closes it straight away, with no lines spoken.
    /// </summary>
    IEnumerator ChatH7SouthBigBadWolfOutro (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.Close();
    }

    IEnumerator ChatH7SouthArcherBandits (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_archer_bandit", Localization.GetMessage("B3ChatTanos.SouthArcherBandits.1"));
        yield return chat.SpeakRight("face_archer_bandit", Localization.GetMessage("B3ChatTanos.SouthArcherBandits.2"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastGuardian (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_guard", Localization.GetMessage("B3ChatTanos.EastGuardian.1"));
        yield return chat.SpeakRight("face_guard", Localization.GetMessage("B3ChatTanos.EastGuardian.2"));
        yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatTanos.EastGuardian.3"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastFireGolem (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatTanos.EastFireGolem.1"));
        yield return chat.SpeakLeft("face_cannoneer", Localization.GetMessage("B3ChatTanos.EastFireGolem.2"));
        yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatTanos.EastFireGolem.3"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastShop (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_jinn", Localization.GetMessage("B3ChatTanos.EastShop.1"));
        yield return chat.SpeakRight("face_jinn", Localization.GetMessage("B3ChatTanos.EastShop.2"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastSeaDevils (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatTanos.EastSeaDevils.1"));
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.EastSeaDevils.2"));
        yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatTanos.EastSeaDevils.3"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastRandomFire (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatTanos.EastRandomFire.1"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastGhostDreadful (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_ghost_dreadful", Localization.GetMessage("B3ChatTanos.EastGhostDreadful.1"));
        yield return chat.SpeakRight("face_ghost_dreadful", Localization.GetMessage("B3ChatTanos.EastGhostDreadful.2"));
        yield return chat.Close();
    }

    IEnumerator ChatH7EastGhostDreadfulOutro (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.EastGhostDreadfulOutro.1"));
        yield return chat.Close();
        // The sound is requested first and the coroutine checks the manager's isLoading flag once
        // per frame, playing only once that flag is false. The same handle is released at the very
        // end, after the second chat has closed.
        PPSound sound = GlobalSingleton<PPSoundManager>.current.RequestSound("map2_avalanche");
        while (GlobalSingleton<PPSoundManager>.current.isLoading) {
            yield return null;
        }
        GlobalSingleton<PPSoundManager>.current.PlaySound(sound);
        // Timing of the effect: the shake starts with the sound, the node's "Visual" script is
        // enabled 0.5 seconds in, and the shake stops one second later, 1.5 seconds after it
        // began.
        map.view.Shake(8, 8);
        yield return new WaitForSeconds(0.5f);
        e.node.FindScript("Visual").isEnabled = true;
        yield return new WaitForSeconds(1f);
        map.view.StopShake();
        // Reuses the local variable for a fresh chat, because the first one was closed before the
        // effect.
        chat = map.OpenChat();
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.EastGhostDreadfulOutro.2"));
        yield return chat.Close();
        GlobalSingleton<PPSoundManager>.current.ReleaseSound(sound);
    }

    /// <summary>
    /// Boss intro, with five consecutive lines from the same portrait.
    /// </summary>
    IEnumerator ChatH7NorthBoss (NodeEvent e) {
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBoss.1"));
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBoss.2"));
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBoss.3"));
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBoss.4"));
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBoss.5"));
        yield return chat.Close();
    }

    IEnumerator ChatH7NorthBossOutro (NodeEvent e) {
        // Achievements are reported before any dialogue. With minDifficulty 0 only the boss result
        // is reported, with 1 "champion" is added, and with 2 both "champion" and "legend" are
        // reported, since both checks pass.
        AchievementHelper.BossDefeated("reaper_dead");
        if(Braveland.GameData.Save.Current.Progress.minDifficulty > 0) {
            AchievementManager.ReportAchievement("champion");
        }
        if(Braveland.GameData.Save.Current.Progress.minDifficulty == 2) {
            AchievementManager.ReportAchievement("legend");
        }
        Chat chat = map.OpenChat();
        yield return chat.SpeakRight("face_soulreaper", Localization.GetMessage("B3ChatTanos.NorthBossOutro.1"));
        yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatTanos.NorthBossOutro.2"));
        yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatTanos.NorthBossOutro.3"));
        yield return chat.SpeakLeft("face_cannoneer", Localization.GetMessage("B3ChatTanos.NorthBossOutro.4"));
        yield return chat.Close();
        // Writes 1 under the current product's game-completed key, and PlayerPrefs.Save() writes
        // the preferences to storage right away.
        PlayerPrefs.SetInt(ProductsManager.CurrentProduct.GameCompletedPrefsKey, 1);
        PlayerPrefs.Save();
        // The save manager's storeEnabled flag is set to true, and after that the current save is
        // stored, both after the final chat has closed.
        GlobalSingletonBehaviour<SaveManager>.current.storeEnabled = true;
        Braveland.GameData.Save.Current.Store();
        // Waits one frame after storing, then asks the map to load the "comics_end" screen.
        yield return null;
        map.LoadScreen("comics_end");
    }
}
}
