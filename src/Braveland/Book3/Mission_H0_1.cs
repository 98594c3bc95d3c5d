/*
 * Scripts the opening battle mission. Configuration clears the mission node, event and checkpoint,
 * disables the exit button and hides the win popup. The battle result is zeroed. OnShow plays a
 * chat, spawns each ghost stack invisible, and adds its tile to the lightning targets. It hands
 * the first ghost to the tutorial, waits for textures and sounds to load, plays the spawn
 * animation, and only then makes the ghosts visible before a second chat. Win and lose share one
 * closing dialogue, and returning leads to a fixed scene. The tiles must be added to
 * spawnLightnings.targets before spawnAnimation plays, because Mission_H0_1_Lightnings builds its
 * clones from that list once, on first access.
 */
using System.Collections;
using UnityEngine;
using Braveland.GameData;
using PPTech;

namespace Braveland.Book3
{
    public class Mission_H0_1 : BattleSceneScript
    {
        public Mission_H0_1_Spawn[] spawn;
        public AnimationChain spawnAnimation;
        public Mission_H0_1_Lightnings spawnLightnings;
        public BattleTutorial1 tutorial;

        protected override IEnumerator OnConfigure()
        {
            BattleScene.missionNode = null;
            BattleScene.missionEvent = null;
            BattleScene.checkpoint = null;
            BattleScene.current.exitButton.IsEnabled = false;
            BattleScene.current.hideWinPopup = true;

            // Nothing to wait for, so no coroutine is returned.
            return null;
        }

        protected override IEnumerator OnConfigureBattleResult()
        {
            // все что заработал призрак - потом перекочевывает в следующий этап
            BattleResult.xp = 0;
            // Gold gains and losses are both cleared, so the battle itself changes no gold or
            // experience.
            BattleResult.goldMinus = 0;
            BattleResult.goldPlus = 0;
            BattleResult.isConfigured = true;

            return null;
        }

        protected override IEnumerator OnShow()
        {
            var battleScene = BattleScene.current;

            var chat = battleScene.OpenChat();
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Mission_H0_1.Show.1"));
            yield return chat.SpeakRight("face_ghost", Localization.GetMessage("B3Chat.Mission_H0_1.Show.2"));
            yield return chat.Close();

            // появляются призраки
            for(var i = 0; i < spawn.Length; i++)
            {
                var stack = BattleScene.current.InstantiateCreature(spawn[i].creature, battleScene.cpuPlayer, spawn[i].tile, spawn[i].count);
                // Spawned stacks stay invisible until the spawn animation has finished, when they
                // are restored to full opacity.
                stack.creature.sprite.opacity = 0.0f;
                // бьём по ним молниями
                spawnLightnings.targets.Add(spawn[i].tile);
            }
            // The tutorial gets the stack standing on the first spawn tile; BattleTutorial1 stops
            // immediately if this stays unset.
            if(spawn.Length > 0 && tutorial) tutorial.ghost = spawn[0].tile.creature;

            // Skips one frame before polling the loaders, so loading started by the spawns above
            // can register first.
            yield return null;
            while(PPTextureManager.current.isLoading || PPSoundManager.current.isLoading) yield return null;

            // The lightning animation reads its targets only now, after every spawn tile has been
            // added.
            var aniSeq = AnimationSequence.Acquire();
            aniSeq.Play(spawnAnimation);
            while(!aniSeq.CheckFinished()) yield return null;

            for(var i = 0; i < spawn.Length; i++)
            {
                spawn[i].tile.creature.creature.sprite.opacity = 1.0f;
            }

            chat = battleScene.OpenChat();
            yield return chat.SpeakLeft("face_captain_01", Localization.GetMessage("B3Chat.Mission_H0_1.Show.3"));
            yield return chat.SpeakLeft("face_captain_01", Localization.GetMessage("B3Chat.Mission_H0_1.Show.4"));
            yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage("B3Chat.Mission_H0_1.Show.5"));
            yield return chat.SpeakLeft("face_captain_01", Localization.GetMessage("B3Chat.Mission_H0_1.Show.6"));
            yield return chat.Close();
        }

        protected override IEnumerator OnWin()
        {
            var battleScene = BattleScene.current;

            var chat = battleScene.OpenChat();
            yield return chat.SpeakLeft("face_captain_01", Localization.GetMessage("B3Chat.Mission_H0_1.Win.1"));
            yield return chat.SpeakRight("face_ghost", Localization.GetMessage("B3Chat.Mission_H0_1.Win.2"));
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Mission_H0_1.Win.3"));
            yield return chat.SpeakLeft("face_captain_01", Localization.GetMessage("B3Chat.Mission_H0_1.Win.4"));
            yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage("B3Chat.Mission_H0_1.Win.5"));
            yield return chat.Close();
        }

        protected override IEnumerator OnLose()
        {
            // A loss plays the same dialogue as a win.
            return OnWin();
        }

        protected override IEnumerator OnReturnToWorldMap()
        {
            // After this battle the game leaves for this named scene instead of the world map.
            BattleScene.current.sceneToReturn = "b3_comics_start_explode";
            return null;
        }

        void OnDrawGizmos()
        {
            if(spawn != null)
            {
                Gizmos.color = Color.black;
                for(var i = 0; i < spawn.Length; i++)
                {
                    // Editor-only markers that show where each ghost stack will appear.
                    if(spawn[i].tile) Gizmos.DrawSphere(spawn[i].tile.transform.position, 5.0f);
                }
            }
        }
    } // Mission_H0_1

    /// <summary>
    /// Serializable, so spawn entries can be edited in the inspector as an array on Mission_H0_1.
    /// </summary>
    [System.Serializable]
    public class Mission_H0_1_Spawn
    {
        public Creature creature;
        public int count;
        public FieldTile tile;
    }
}
