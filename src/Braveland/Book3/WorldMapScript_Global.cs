/*
 * Scripts for the sea world map: a raft voyage that moves the hero along a baked road and then
 * loads the belberen level, and handlers that open island port nodes. ConfigureDrift puts the hero
 * on raftStart with the raft animation, and Drift moves it from there frame by frame. Every Open
 * handler except PreOpenBreton goes through OpenIsland, which clears the save variable named by
 * its trigger. For a port node not yet enabled, it also pans the camera to the island, enables the
 * node and its Visual script, and refreshes the map. Save variables keyed by trigger names are the
 * state these methods share.
 */
using System.Collections;
using System.Collections.Generic;
using PPTech;
using UnityEngine;
using LitJson;
using Braveland.GameData;
using Braveland.Book3.GameData;

namespace Braveland.Book3
{
    /// <summary>
    /// Sea map scripts: the raft voyage toward Belberen and the opening of new islands.
    /// </summary>
    public class WorldMapScript_Global : WorldMapScript 
    {
        public Node raftStart;
        public Node raftFinish;

        /// <summary>
        /// Fractions of the road length between which the Belberen visual fades from fully
        /// transparent to fully opaque during Drift.
        /// </summary>
        public float showBelberenStart = 0.33f;
        public float showBelberenEnd = 0.66f;
        /// <summary>
        /// Raft speed in world units per second; Drift adds raftSpeed times the frame time to the
        /// distance travelled each frame.
        /// </summary>
        public float raftSpeed = 100f;

        public void ConfigureDrift()
        {
            map.hero.GetComponent<PPSprite>().Play("raft");
            map.hero.idleAnimation = "raft";
            map.hero.walkAnimation = "raft";        
            map.hero.position = raftStart.transform.position;
        }

        /// <summary>
        /// Moves the raft along the baked road from raftStart to raftFinish, fades in the Belberen
        /// visual along the way, then loads the belberen level.
        /// </summary>
        public IEnumerator Drift(string trigger)
        {
            // The trigger is cleared and belberen_raft set first, so the voyage does not start
            // again.
            Save.Current.Variables.Data[trigger] = false;
            Save.Current.Variables.Data["belberen_raft"] = true;

            WorldMapHero hero = map.hero;
            Road road;
            // With no road between the nodes, the visual is enabled and the belberen level loaded
            // straight away, skipping the animation.
            if (!raftStart.roads.TryGetValue(raftFinish, out road))
            {
                map.FindNode("g_pogo").FindScript("Visual").isEnabled = true;
                map.LoadScreen(WorldMap.ConfigureLevel("belberen", "20_0"));
                yield break;
            }

            var visual = (VisualScript)map.FindNode("g_pogo").FindScript("Visual");
            PPOpacityController visualOpacity = visual.visual;

            // Baked path points are used as offsets from road.from, since the hero's position is
            // fromPos plus a point interpolated between them.
            Vector2 fromPos = road.from.transform.position;
            Vector2[] path = road.bakedPath;
            float totalDistance = road.bakedLength;

            // If the road was stored from raftFinish to raftStart, the path is walked backwards:
            // start is the last index and end is -1, one step past index 0.
            bool forward = (road.from == raftStart);
            int start = forward ? 0 : road.bakedPath.Length - 1;
            int end = forward ? road.bakedPath.Length : -1;
            int increment = forward ? 1 : -1;

            int i = start;
            float roadDistance = 0;
            float segmentLength = 0;
            float distance = 0;

            while (true)
            {
                distance += raftSpeed * Time.deltaTime;

                bool done = false;
                // Steps to the next path point until the road distance covered up to point i
                // reaches the distance travelled; segmentLength is left as the length of the
                // segment ending at i. Reaching end means the whole path is covered.
                while (distance > roadDistance)
                {
                    i += increment;

                    if (i == end)
                    {
                        done = true;
                        break;
                    }
                    else
                    {
                        segmentLength = (path[i] - path[i - increment]).magnitude;
                        roadDistance += segmentLength;
                    }
                }

                if (done)
                {
                    break;
                }

                // i still equals start only while distance is 0, for example on a frame with zero
                // deltaTime; nothing is placed that frame.
                if (i == start)
                {
                    yield return null;
                    continue;
                }

                // t comes from the road distance at the end of the current segment, so the opacity
                // changes once per segment. Example: points (0,0), (100,0), (200,0), raftSpeed 100
                // and a 0.5 s frame give distance 50, i = 1, segmentLength 100, roadDistance 100,
                // t = 0.5, opacity about 0.52 with the default bounds, and the hero at fromPos +
                // (50,0).
                float t = roadDistance / totalDistance;
                visualOpacity.opacity = Mathf.Clamp01((t - showBelberenStart) / (showBelberenEnd - showBelberenStart));

                hero.position = fromPos + Vector2.Lerp(path[i], path[i - increment], (roadDistance - distance) / segmentLength);
                yield return null;
            }

            // After the last point the hero is snapped onto raftFinish and the visual enabled,
            // with a half-second pause before the level loads.
            hero.position = raftFinish.transform.position;
            visual.isEnabled = true;
            yield return new WaitForSeconds(0.5f);

            map.LoadScreen(WorldMap.ConfigureLevel("belberen", "20_0"));
        }

        public IEnumerator PreOpenBreton(string trigger)
        {
            map.FindNode("g_belberen").isEnabled = true;
            // Enables the Belberen node at once; returning null gives the caller no coroutine to
            // run.
            return null;
        }

        public IEnumerator OpenBreton(string trigger)
        {
            // OpenIsland is stepped by hand and each value it yields is passed on, so the island
            // is fully opened before the chat starts.
            IEnumerator e = OpenIsland(trigger, "g_breton");
            while (e.MoveNext())
            {
                yield return e.Current;
            }

            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_shipboy",         Localization.GetMessage("B3Chat.Global.OpenBreton.1"));
            yield return chat.SpeakLeft("face_hero_captain",    Localization.GetMessage("B3Chat.Global.OpenBreton.2"));
            yield return chat.Close();
        }

        public IEnumerator OpenBarbados(string trigger)
        {
            // Returning the OpenIsland iterator directly runs none of its code until the caller
            // starts iterating it.
            return OpenIsland(trigger, "g_barbados");
        }

        public IEnumerator OpenNorfolk(string trigger)
        {
            return OpenIsland(trigger, "g_norfolk");
        }

        public IEnumerator OpenEfa(string trigger)
        {
            return OpenIsland(trigger, "g_efa");
        }

        public IEnumerator OpenTanos(string trigger)
        {
            yield return new WaitForSeconds(1);
            IEnumerator open = OpenIsland(trigger, "g_tanos");
            while (open.MoveNext())
            {
                yield return open.Current;
            }

            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain",    Localization.GetMessage("B3Chat.Global.OpenTanos.1"));
            yield return chat.SpeakLeft("face_pirate",          Localization.GetMessage("B3Chat.Global.OpenTanos.2"));
            yield return chat.SpeakLeft("face_shipboy",         Localization.GetMessage("B3Chat.Global.OpenTanos.3"));
            yield return chat.SpeakLeft("face_hero_captain",    Localization.GetMessage("B3Chat.Global.OpenTanos.4"));
            yield return chat.SpeakLeft("face_daredevil",       Localization.GetMessage("B3Chat.Global.OpenTanos.5"));
            yield return chat.SpeakLeft("face_pirate",          Localization.GetMessage("B3Chat.Global.OpenTanos.6"));
            yield return chat.Close();
        }

        public IEnumerator ShowTanos(SeaIsland island)
        {
            map.FindScript("g_pogo", "Whirpool").isEnabled = false;
            yield return new WaitForSeconds(1);

            var chat = map.OpenChat();
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Global.ShowTanos.1"));
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3Chat.Global.ShowTanos.2"));
            yield return chat.Close();
        }

        IEnumerator OpenIsland(string variable, string nodeName)
        {
            Node node = map.FindNode(nodeName);

            // An island that is already open only has its trigger variable cleared and stored,
            // with no camera move or delay.
            if (node.isEnabled)
            {
                Save.Current.Variables.Data[variable] = false;
                Save.Current.Store();
                yield break;
            }

            SeaIsland[] islands = SeaWorldMap.current.islands;
            // Searches the islands from last to first for the one whose port is this node, and
            // pans the camera to the centre of its sprite area, or else of its button's touch
            // area; the loop stops at the first match.
            for (int i = islands.Length - 1; i >= 0; --i)
            {
                var island = SeaWorldMap.current.islands[i];
                if (island.port == node)
                {
                    if (island.sprite)
                    {
                        map.view.MoveTo((Vector2)island.sprite.transform.position + island.sprite.GetSpriteArea().center, true);
                    }
                    else
                    {
                        var button = island.GetComponent<PPButtonBase>();
                        if (button)
                        {
                            map.view.MoveTo((Vector2)island.transform.position + button.TouchArea.center, true);
                        }
                    }
                    break;
                }
            }

            yield return new WaitForSeconds(1);

            // The trigger is cleared in the same step as the node is enabled, and map.Refresh and
            // Store follow so the map and the save both reflect the opened island.
            Save.Current.Variables.Data[variable] = false;
            node.isEnabled = true;

            var visual = node.FindScript("Visual");
            if (visual)
            {
                visual.isEnabled = true;
            }

            map.Refresh();
            Save.Current.Store();
            yield return new WaitForSeconds(1);
        }
    }
}
