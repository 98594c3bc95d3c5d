/*
 * Extends the shared world map for this book with a list of its seven islands plus a global map,
 * and with an items tutorial. ConfigureLevel writes the target map and node into the save and
 * returns the scene to load. After events fire or notifications are processed, the map checks
 * whether the items tutorial should run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PPTech;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMap : global::WorldMap
    {
        public const int IslandCount = 7;
        public const string GlobalLocation = "global";

        public BattleTutorialMessage tutorialMessagePrototype;
        public BattleTutorialMessageArrow tutorialMessageArrowPrototype;
        
        public bool itemsTutorial { get; set; }

        /// <summary>
        /// Hides the base static with a typed version; the cast assumes the current map is this
        /// subclass.
        /// </summary>
        public static new WorldMap current
        {
            get { return (WorldMap)global::WorldMap.current; }
        }

        /// <summary>
        /// Seven islands, matching IslandCount, followed by GlobalLocation, so index 0 is the
        /// fallback map.
        /// </summary>
        private static readonly string[] Locations = new[] { "pogo", "belberen", "breton", "barbados", "norfolk", "efa", "tanos", GlobalLocation };

        protected override IEnumerator OnConfigure()
        {
            // Reports a visit for any known saved map, the global map included; an unknown or
            // missing value reports nothing.
            int heroMapIndex = Array.IndexOf(Locations, Braveland.GameData.Save.Current.WorldMap.data.String("heroMap"));
            if (heroMapIndex >= 0)
            {
                AchievementHelper.VisitIsland(Locations[heroMapIndex]);
            }
            return base.OnConfigure();
        }

        public static string ConfigureLevel(string map, string node)
        {
            // An unknown map falls back to the first location with no node: ConfigureLevel("x",
            // "n1") saves heroMap "pogo" and removes heroNode.
            if (Array.IndexOf(Locations, map) < 0)
            {
                map = Locations[0];
                node = null;
            }
            
            var json = Braveland.GameData.Save.Current.WorldMap.data;
            // The previous node is always cleared, whichever map is chosen.
            json.Remove("heroNodePrev");
            if (String.IsNullOrEmpty(node))
            {
                json.Remove("heroNode");
            }
            else
            {
                json["heroNode"] = node;
            }
            json["heroMap"] = map;
            return sceneName;
        }

        protected override IEnumerator OnAfterFireEvent(NodeEvent nodeEvent)
        {
            return OnAfterNotifyEvents();
        }

        protected override IEnumerator OnAfterNotifyEvents()
        {
            var save = Braveland.GameData.Save.Current;
            var player = GameData.Player.Current;

            if (!save.Progress.disableTutorial &&
                !save.Progress.completedTutorials.Contains("items") &&
                player.Items.Exists(x => x.IsNew && x.Item.minLevel <= player.Level))
            {
                yield return StartCoroutine(ItemsTutorialCoroutine());
            }
        }

        /// <summary>
        /// Disables map input except the hero menu button, points an arrow at that button until it
        /// is pressed, then opens the hero popup and waits until no popup is open before enabling
        /// the map controls again.
        /// </summary>
        private IEnumerator ItemsTutorialCoroutine()
        {
            // Marks that the items tutorial has started; nothing in this coroutine sets it back.
            itemsTutorial = true;
            EnableMapControls(false);

            var pos = heroMenuButton.transform.position;
            pos.z -= 5f;
            var msg = Instantiate(tutorialMessageArrowPrototype, pos, Quaternion.identity);
            msg.text = BattleTutorialLogic.GetMessage("Tutorial3.Items.1");

            heroMenuButton.ShouldReceiveInput = true;
            while (!heroMenuButton.fireAction)
            {
                yield return null;
            }
            heroMenuButton.ShouldReceiveInput = false;
            msg.Close();

            // The hero popup is created here at z 20 rather than by the button.
            var popup = Instantiate(
                heroPopupPrototype, new Vector3(0f, 0f, 20f), Quaternion.identity);
            popup.gameObject.SetActive(true);
            while (Popup.popupsCount > 0)
            {
                yield return null;
            }
            
            EnableMapControls(true);
        }
    }
}
