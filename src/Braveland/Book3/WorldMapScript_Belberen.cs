/*
 * Scripts the Belberen world map: a raft arrival cutscene, node dialogues, and the rewards and
 * save flags that follow some of them. OnRaftActivate shows the raft, centres the view on it and
 * hides the hero. OnRaft then moves the raft to raftTarget, fades the hero in while the raft sinks
 * in a separate coroutine, and clears the save variable named by its trigger. Each Chat method
 * opens the map chat, yields every localized line in turn and closes it. Some then report a boss
 * achievement, add a spell, join a unit, enable a node or set save flags before calling
 * Save.Current.Store().
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using PPTech;
using PPTech.IRate;
using Braveland.GameData;

namespace Braveland.Book3
{
    /// <summary>
    /// Chapter script for the Belberen map. Raft coroutines animate the arrival, Chat methods run
    /// node dialogues, and some of them write save variables and call Save.Current.Store().
    /// </summary>
    public class WorldMapScript_Belberen : WorldMapScript
    {
        /// <summary>
        /// Moved, rocked and sunk by the raft coroutines; it needs children named Base, Foam,
        /// FoamTent and FoamMast, with Mast and Tent under Base, and opacity controllers on itself
        /// and on Base.
        /// </summary>
        public Transform raft;
        /// <summary>
        /// Only its position is read, and its z is replaced by the raft's starting z.
        /// </summary>
        public Transform raftTarget;
        /// <summary>
        /// Fraction of the path covered per second, so the default 0.0625 makes the trip last 1 /
        /// 0.0625 = 16 seconds.
        /// </summary>
        public float raftMoveFactor = 0.0625f;
        /// <summary>
        /// Units per second the sinking parts move down; with a Base sprite 2 units tall, its first
        /// quarter (0.5) sinks in 0.1 seconds at the default 5.
        /// </summary>
        public float raftSinkSpeed = 5.0f;
        /// <summary>
        /// Seconds OnRaft keeps waiting after the hero is fully visible.
        /// </summary>
        public float raftChatDelay = 0.5f;

        /// <summary>
        /// With no yield in its body, this is not an iterator: the statements run as soon as it is
        /// called and the caller receives null. It makes the raft opaque, centres the view on it
        /// and hides the hero sprite until OnRaftHero fades it back in.
        /// </summary>
        IEnumerator OnRaftActivate(string trigger)
        {
            raft.GetComponent<PPOpacityController>().opacity = 1.0f;
            map.view.Focus(raft.position);
            map.hero.GetComponent<PPSprite>().opacity = 0.0f;
            return null;
        }

        /// <summary>
        /// Coroutine steps, in order: raft travel, hero fade-in started, trigger variable cleared,
        /// sinking started, then waits for the fade and the chat delay.
        /// </summary>
        IEnumerator OnRaft(string trigger)
        {
            // Hero fade and sinking begin only once the raft has reached its target.
            yield return StartCoroutine(OnRaftMovement());

            // Handle is kept so the fade can be awaited after the sinking has started.
            var heroAppear = StartCoroutine(OnRaftHero());

            // Writes false under the trigger's own name in the save variables; nothing here calls
            // Store.
            Save.Current.Variables.Data[trigger] = false;
            // Not yielded, so the sinking runs alongside the fade and can still be going when
            // OnRaft finishes.
            StartCoroutine(OnRaftContinue());

            // Fade lasts about 1 / 1.5 ≈ 0.67 seconds.
            yield return heroAppear;
            yield return new WaitForSeconds(raftChatDelay);
        }

        /// <summary>
        /// Sinks the raft in four phases: Base moves down a quarter of its height, Base is cropped
        /// away over 0.25 seconds, the raft moves down half the Mast height while the Tent is
        /// cropped away, then down the other half while Base's opacity fades out.
        /// </summary>
        [HideInInspector]
        IEnumerator OnRaftContinue()
        {
            // Base is the child that is moved; Mast and Tent are its children, so they ride down
            // with it.
            var ground = raft.Find("Base");
            var groundSprite = ground.GetComponent<CroppedSprite>();

            // Foam plays only during the Base phases and is swapped for tent and mast foam later.
            raft.Find("Foam").GetComponent<ParticleReference>().Play();

            // Only y is ever written, so x and z of Base stay at zero throughout.
            var pos = Vector3.zero;
            // Edits to crop take effect only through the SetCropFactors calls below.
            var crop = groundSprite.cropFactors;
            var totalHeight = groundSprite.GetSpriteArea().height;
            // For a Base area 2 units tall, it sinks 0.5 units in this phase.
            var height = totalHeight * 0.25f;
            var dist = 0.0f;
            // Crop fraction equals distance moved over total height, so for 2 units tall at dist
            // 0.3 it is moved down 0.3 and its bottom 15% is hidden.
            while (dist < height)
            {
                pos.y = -dist;
                ground.localPosition = pos;
                crop.bottom = dist / totalHeight;
                groundSprite.SetCropFactors(crop);

                yield return null;
                // Advanced after the yield, so the first frame is drawn at dist 0.
                dist += Time.deltaTime * raftSinkSpeed;
            }
            // Snaps to exactly -height because the last step usually overshoots it.
            pos.y = -height;
            ground.localPosition = pos;

            var time = 0.0f;
            // Lasts a fixed 0.25 seconds regardless of raftSinkSpeed; the Lerp starts at 0.25
            // because phase one ends with that cropped fraction.
            while (time < 0.25f)
            {
                crop.bottom = Mathf.Lerp(0.25f, 1.0f, time / 0.25f);
                groundSprite.SetCropFactors(crop);

                yield return null;
                time += Time.deltaTime;
            }
            // The loop stops once time reaches 0.25, so its last value is below 1 and Base must be
            // fully cropped here.
            crop.bottom = 1.0f;
            groundSprite.SetCropFactors(crop);

            var mastSprite = ground.Find("Mast").GetComponent<CroppedSprite>();
            var tentSprite = ground.Find("Tent").GetComponent<CroppedSprite>();

            // Foam switches from Base to the tent and mast positions for the remaining phases.
            raft.Find("Foam").GetComponent<ParticleReference>().Stop();
            raft.Find("FoamTent").GetComponent<ParticleReference>().Play();
            raft.Find("FoamMast").GetComponent<ParticleReference>().Play();

            // totalDist keeps the accumulated downward offset, starting from the last value dist
            // reached in phase one.
            var totalDist = -dist;
            crop = mastSprite.cropFactors;
            var cropTent = tentSprite.cropFactors;
            totalHeight = mastSprite.GetSpriteArea().height;
            // The mast sinks in two halves of its own height; with a mast 4 units tall each half
            // is 2 units, 0.4 seconds at speed 5.
            height = totalHeight * 0.5f;
            dist = 0.0f;
            while (dist < height)
            {
                pos.y = totalDist - dist;
                ground.localPosition = pos;
                crop.bottom = dist / totalHeight;
                mastSprite.SetCropFactors(crop);

                // Tent crop runs from 0 to 1 across this half, so the tent is gone by the time
                // half the mast is hidden.
                cropTent.bottom = Mathf.Lerp(0.0f, 1.0f, dist / height);
                tentSprite.SetCropFactors(cropTent);

                yield return null;
                dist += Time.deltaTime * raftSinkSpeed;
            }
            // Offset is recomputed from height so the next phase starts from an exact position
            // rather than the overshot dist.
            totalDist = totalDist - height;
            pos.y = totalDist;
            ground.localPosition = pos;
            // Tent set fully cropped because the loop ends just short of 1.
            cropTent.bottom = 1.0f;
            tentSprite.SetCropFactors(cropTent);

            raft.Find("FoamTent").GetComponent<ParticleReference>().Stop();

            // Opacity controller on Base, faded during the last phase.
            var controller = ground.GetComponent<PPOpacityController>();
            dist = 0.0f;
            // Mast crop continues from 0.5 to 1 while opacity drops from 1 to 0 over the same
            // distance.
            while (dist < height)
            {
                pos.y = totalDist - dist;
                ground.localPosition = pos;
                crop.bottom = 0.5f + dist / totalHeight;
                mastSprite.SetCropFactors(crop);
                controller.opacity = 1.0f - dist / height;

                yield return null;
                dist += Time.deltaTime * raftSinkSpeed;
            }
            totalDist = totalDist - height;
            pos.y = totalDist;
            ground.localPosition = pos;

            raft.Find("FoamMast").GetComponent<ParticleReference>().Stop();
            // Raft made transparent, the reverse of what OnRaftActivate set.
            raft.GetComponent<PPOpacityController>().opacity = 0.0f;
        }

        /// <summary>
        /// Slides the raft in a straight line to raftTarget while rocking it about the z axis.
        /// </summary>
        [HideInInspector]
        IEnumerator OnRaftMovement()
        {
            var start = raft.position;
            var end = raftTarget.position;
            // Keeps the raft on its own z plane so only x and y are interpolated.
            end.z = start.z;

            var t = 0.0f;
            while (t < 1.0f)
            {
                // PingPong over length 0.25 gives a triangle wave of period 0.5 in t, scaled to
                // -2..2 degrees; the 0.125 offset makes t = 0 give 0 degrees, and the 16 second
                // default trip has two full rocks.
                var rotation = 4.0f * (Mathf.PingPong(t + 0.125f, 0.25f) / 0.25f - 0.5f);
                raft.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);

                raft.position = Vector3.Lerp(start, end, t);

                yield return null;
                t += Time.deltaTime * raftMoveFactor;
            }
            // Rotation is not reset; at t near 1 the formula is again near 0 degrees.
            raft.position = end;
        }

        /// <summary>
        /// Fades the hero sprite from transparent to opaque at 1.5 opacity units per second, then
        /// snaps it to exactly 1.
        /// </summary>
        [HideInInspector]
        IEnumerator OnRaftHero()
        {
            var hero = map.hero.GetComponent<PPSprite>();
            var t = 0.0f;
            while (t < 1.0f)
            {
                hero.opacity = t;

                yield return null;
                t += Time.deltaTime * 1.5f;
            }
            hero.opacity = 1.0f;
        }

        /// <summary>
        /// Each chat line is yielded, so the next one starts only after the previous finishes, and
        /// Close is awaited before the coroutine ends.
        /// </summary>
        IEnumerator ChatH2ArriveOnRaft(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.ArriveOnRaft.1"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.ArriveOnRaft.2"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.ArriveOnRaft.3"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.ArriveOnRaft.4"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2FirstUnitsShop(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBelberen.FirstUnitsShop.1"), 0.0f);
            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBelberen.FirstUnitsShop.2"), 0.0f);
            yield return chat.SpeakRight("face_peasant_2", Localization.GetMessage("B3ChatBelberen.FirstUnitsShop.3"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.FirstUnitsShop.4"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Enables the node named 20_2_pistol for any item bought; the item argument is not read.
        /// </summary>
        void ActionH2FirstHire(ShopItem item)
        {
            var node = map.FindNode("20_2_pistol");
            node.isEnabled = true;
        }

        /// <summary>
        /// After the dialogue this unlocks the courage branch flag, adds the Pirate.Shot spell and
        /// stores the save.
        /// </summary>
        IEnumerator ChatH2FirstAbility(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage("B3ChatBelberen.FirstAbility.1"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.FirstAbility.2"), 0.0f);
            yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage("B3ChatBelberen.FirstAbility.3"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.FirstAbility.4"), 0.0f);
            yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage("B3ChatBelberen.FirstAbility.5"), 0.0f);
            yield return chat.SpeakRight("face_cannoneer", Localization.GetMessage("B3ChatBelberen.FirstAbility.6"), 0.0f);

            yield return chat.Close();

            // Set after the chat closes, so leaving the coroutine during dialogue leaves the flag
            // unset.
            Save.Current.Variables.Data[GameData.Tables.EnableCourageBranch] = true;
            yield return AddSpell("Pirate.Shot", Localization.GetMessage("B3ChatBelberen.FirstAbility.7"));
            // Store runs only after AddSpell finishes, so the saved state includes the flag set
            // above and whatever AddSpell has changed by then.
            Save.Current.Store();
        }

        /// <summary>
        /// Dialogue only; nothing is written to the save.
        /// </summary>
        IEnumerator ChatH2BanditAfterAbility(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3ChatBelberen.BanditAfterAbility.1"), 0.0f);
            yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3ChatBelberen.BanditAfterAbility.2"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.BanditAfterAbility.3"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2Crossroads(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakEmpty(Localization.GetMessage("B3ChatBelberen.Crossroads.1"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.Crossroads.2"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.Crossroads.3"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2ArcherBeforeSecondTavern(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_archer_vagabond", Localization.GetMessage("B3ChatBelberen.ArcherBeforeSecondTavern.1"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.ArcherBeforeSecondTavern.2"), 0.0f);
            yield return chat.SpeakRight("face_archer_vagabond", Localization.GetMessage("B3ChatBelberen.ArcherBeforeSecondTavern.3"), 0.0f);
            yield return chat.SpeakRight("face_archer_vagabond", Localization.GetMessage("B3ChatBelberen.ArcherBeforeSecondTavern.4"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.ArcherBeforeSecondTavern.5"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2SecondUnitsShop(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.SecondUnitsShop.1"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.SecondUnitsShop.2"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2FirstItemsShop(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatBelberen.FirstItemsShop.1"), 0.0f);
            yield return chat.SpeakRight("face_pirate_trader", Localization.GetMessage("B3ChatBelberen.FirstItemsShop.2"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.FirstItemsShop.3"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2MercenaryBeforeSmuggler(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmuggler.1"), 0.0f);
            yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmuggler.2"), 0.0f);
            yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmuggler.3"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Boss reward sequence: achievement, dialogue, spell, store, then a rating prompt.
        /// </summary>
        IEnumerator ChatH2MercenaryBeforeSmugglerEnd(NodeEvent e)
        {
            // Reported before any dialogue is shown.
            AchievementHelper.BossDefeated("mercenary_dead");

            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_mercenary", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmugglerEnd.1"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmugglerEnd.2"), 0.0f);

            yield return chat.Close();

            yield return AddSpell("Pirate.Speed", Localization.GetMessage("B3ChatBelberen.MercenaryBeforeSmugglerEnd.3"));
            Save.Current.Store();

            // Rating prompt is attempted last, after the save is stored.
            IRateManager.current.TryShow();
        }

        /// <summary>
        /// After eight lines this waits for JoinCommon with the PirateGirl key, the value 3 and a
        /// localized message; the save is not stored here.
        /// </summary>
        IEnumerator ChatH2SmugglerFirstChat(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.1"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.2"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.3"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.4"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.5"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.6"), 0.0f);
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.7"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.8"), 0.0f);

            yield return chat.Close();

            yield return JoinCommon("PirateGirl", 3, Localization.GetMessage("B3ChatBelberen.SmugglerFirstChat.9"));
        }

        IEnumerator ChatH2GhostOnEast(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.GhostOnEast.1"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.GhostOnEast.2"), 0.0f);
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.GhostOnEast.3"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.GhostOnEast.4"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2CartOnRoad(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.CartOnRoad.1"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Dialogue only; four lines, two spoken left and two right.
        /// </summary>
        IEnumerator ChatH2NorthSkeletonBeforeDungeon(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBelberen.NorthSkeletonBeforeDungeon.1"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.NorthSkeletonBeforeDungeon.2"), 0.0f);
            yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBelberen.NorthSkeletonBeforeDungeon.3"), 0.0f);
            yield return chat.SpeakRight("face_skeleton_hard", Localization.GetMessage("B3ChatBelberen.NorthSkeletonBeforeDungeon.4"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2Dungeon(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.Dungeon.1"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.Dungeon.2"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatH2BeforeBoss(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_zombie", Localization.GetMessage("B3ChatBelberen.BeforeBoss.1"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.BeforeBoss.2"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.BeforeBoss.3"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.BeforeBoss.4"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.BeforeBoss.5"), 0.0f);
            yield return chat.SpeakRight("face_zombie", Localization.GetMessage("B3ChatBelberen.BeforeBoss.6"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Dialogue only; speakers alternate between the hero side on the left and the boss on the
        /// right.
        /// </summary>
        IEnumerator ChatH2BossIntro(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.BossIntro.1"), 0.0f);
            yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatBelberen.BossIntro.2"), 0.0f);
            yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatBelberen.BossIntro.3"), 0.0f);
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.BossIntro.4"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Unlike ChatH2MercenaryBeforeSmugglerEnd, the achievement, spell and Store all happen
        /// before the dialogue opens.
        /// </summary>
        IEnumerator ChatH2BossOutro(NodeEvent e)
        {
            AchievementHelper.BossDefeated("davy_jones_dead");

            yield return AddSpell("Pirate.Buff", Localization.GetMessage("B3ChatBelberen.BossOutro.1"));
            Save.Current.Store();

            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatBelberen.BossOutro.2"), 0.0f);
            yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatBelberen.BossOutro.3"), 0.0f);
            yield return chat.SpeakRight("face_seadevil", Localization.GetMessage("B3ChatBelberen.BossOutro.4"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.BossOutro.5"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Closing the chat is followed by two save flags and a Store.
        /// </summary>
        IEnumerator ChatH2SmugglerGiveUsShip(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.1"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.2"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.3"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.4"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.5"), 0.0f);
            yield return chat.SpeakRight("face_goblin_shop", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.6"), 0.0f);
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3ChatBelberen.SmugglerGiveUsShip.7"), 0.0f);

            yield return chat.Close();

            // Both flags are written together and persisted by the Store call below, unlike the
            // raft trigger flag.
            Save.Current.Variables.Data["sea_breton"] = true;
            Save.Current.Variables.Data["pogo_ship"] = true;
            Save.Current.Store();
        }

        /// <summary>
        /// The S2 dialogues below follow the same pattern and change no save state.
        /// </summary>
        IEnumerator ChatS2GoblinOnIsland(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2GoblinOnIsland.1"), 0.0f);
            yield return chat.SpeakRight("face_goblin_young", Localization.GetMessage("B3ChatBelberen.S2GoblinOnIsland.2"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2GoblinOnIsland.3"), 0.0f);
            yield return chat.SpeakRight("face_goblin_young", Localization.GetMessage("B3ChatBelberen.S2GoblinOnIsland.4"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatS2SouthPeonDefChest(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_peon", Localization.GetMessage("B3ChatBelberen.S2SouthPeonDefChest.1"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2SouthPeonDefChest.2"), 0.0f);
            yield return chat.SpeakRight("face_pirate", Localization.GetMessage("B3ChatBelberen.S2SouthPeonDefChest.3"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatS2SouthArcherDefShop(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakRight("face_archer_bandit", Localization.GetMessage("B3ChatBelberen.S2SouthArcherDefShop.1"), 0.0f);
            yield return chat.SpeakRight("face_bandit", Localization.GetMessage("B3ChatBelberen.S2SouthArcherDefShop.2"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// One of the S2 dialogues, mixing a fixed line with localized ones.
        /// </summary>
        IEnumerator ChatS2WestWolf(NodeEvent e)
        {
            var chat = map.OpenChat();

            // Only line in this class passed as a literal string rather than through
            // Localization.GetMessage.
            yield return chat.SpeakRight("face_wolf", "...", 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2WestWolf.1"), 0.0f);
            yield return chat.SpeakRight("face_wolf", Localization.GetMessage("B3ChatBelberen.S2WestWolf.2"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2WestWolf.3"), 0.0f);

            yield return chat.Close();
        }

        IEnumerator ChatS2NorthBlackGhost(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.S2NorthBlackGhost.1"), 0.0f);
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2NorthBlackGhost.2"), 0.0f);
            yield return chat.SpeakLeft("face_daredevil", Localization.GetMessage("B3ChatBelberen.S2NorthBlackGhost.3"), 0.0f);

            yield return chat.Close();
        }

        /// <summary>
        /// Last dialogue: three lines all spoken on the left, with no reward or save change.
        /// </summary>
        IEnumerator ChatS2NorthBigBadWolf(NodeEvent e)
        {
            var chat = map.OpenChat();

            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3ChatBelberen.S2NorthBigBadWolf.1"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.S2NorthBigBadWolf.2"), 0.0f);
            yield return chat.SpeakLeft("face_pirate", Localization.GetMessage("B3ChatBelberen.S2NorthBigBadWolf.3"), 0.0f);

            yield return chat.Close();
        }
    }
}
