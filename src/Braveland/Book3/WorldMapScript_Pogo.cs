/*
 * Scripted sequences for an opening island: dialogue coroutines, a tutorial arrow handed from node
 * to node, party joins, save flags and a raft departure that ends by loading another screen. The
 * arrow forms a chain. The intro enables the arrow script on 10_1, joining the shipboy turns off
 * the arrow on its own node and enables the one on 10_2, and the first battle turns off its own.
 * The castaway plot builds the raft, fades out the hero, moves and fades raftSprite, and partway
 * through swaps the node's Raft script for its Sail event before calling map.LoadScreen.
 */
using UnityEngine;
using System.Collections;
using PPTech;
using Braveland;
using Braveland.Battle;
using Braveland.Book2;
using Braveland.GameData;

namespace Braveland.Book3 {
	public class WorldMapScript_Pogo : WorldMapScript {
		/// <summary>
		/// Animated only at the end of ChatH1PlotCastaway; its position at that moment becomes the
		/// start of the drift.
		/// </summary>
		public PPSprite raftSprite;

		IEnumerator ChatH1Intro() {
			Chat chat = map.OpenChat();
			yield return chat.SpeakEmpty (Localization.GetMessage( "B3ChatPogo.Intro.1" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.Intro.2" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.Intro.3" ));
			yield return chat.Close();

			// The check skips the enable when no TutorialArrow script is found on node 10_1.
			NodeScript script = map.FindScript("10_1", "TutorialArrow");
			if (script) {
				script.isEnabled = true;
			}
		}

		IEnumerator ChatH1JoinShipboy(NodeEvent e) {
			NodeScript script;
			// The arrow is turned off before the chat, and only if this node has one.
			if (e.node.scripts.TryGetValue("TutorialArrow", out script)) {
				script.isEnabled = false;
			}

			Chat chat = map.OpenChat();
			yield return chat.SpeakRight ("face_shipboy", Localization.GetMessage( "B3ChatPogo.JoinShipboy.1" ));
			yield return chat.SpeakRight ("face_shipboy", Localization.GetMessage( "B3ChatPogo.JoinShipboy.2" ));
			yield return chat.SpeakLeft  ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.JoinShipboy.3" ));
			yield return chat.SpeakRight ("face_shipboy", Localization.GetMessage( "B3ChatPogo.JoinShipboy.4" ));
			yield return chat.SpeakLeft  ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.JoinShipboy.5" ));
			yield return chat.SpeakRight ("face_shipboy", Localization.GetMessage( "B3ChatPogo.JoinShipboy.6" ));
			yield return chat.SpeakLeft  ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.JoinShipboy.7" ));
			yield return chat.Close();

			// The achievement is reported before JoinCommon, so it is already sent while the join
			// step runs.
			AchievementManager.ReportAchievement("first_follower");
			yield return JoinCommon("Shipboy",4, Localization.GetMessage( "B3ChatPogo.JoinShipboy.8" ));

			script = map.FindScript("10_2", "TutorialArrow");
			if (script) {
				script.isEnabled = true;
			}
		}

		IEnumerator ChatH1FirstBattle(NodeEvent e) {
			NodeScript script;
			if (e.node.scripts.TryGetValue("TutorialArrow", out script)) {
				script.isEnabled = false;
			}

			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatPogo.FirstBattle.1" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.FirstBattle.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH1ShipboyAbility(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatPogo.ShipboyAbility.1" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.ShipboyAbility.2" ));
			yield return chat.Close();

			// The flag is stored before AchievementHelper.CheckVariables runs, so that check sees
			// the new value.
			Save.Current.Variables.Data["ShipboySpecialEnabled"] = true;
			Save.Current.Store();
			AchievementHelper.CheckVariables();

			// Takes the icon from the first entry of Shipboy's specialActions, so the reward
			// assumes that list has at least one entry.
			CreatureAction ability = CreatureMetadata.Find("Shipboy").creature.specialActions[0];
			yield return map.ShowReward(Localization.GetMessage( "B3ChatPogo.ShipboyAbility.3" ), ability.iconSpriteBundle, ability.iconSprite, string.Empty);
		}

		IEnumerator ChatH1SabreBattle(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.SabreBattle.1" ));
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatPogo.SabreBattle.2" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.SabreBattle.3" ));
			yield return chat.SpeakRight("face_skeleton_archer", Localization.GetMessage( "B3ChatPogo.SabreBattle.4" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.SabreBattle.5" ));
			yield return chat.Close();
		}

		IEnumerator ChatH1SabreBattleOutro(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.SabreBattleOutro.1" ));
			yield return chat.Close();
			yield return AddItem("WeaponPOld", Localization.GetMessage( "B3ChatPogo.SabreBattleOutro.2" ));
			// The node's Sabre script is turned off only after the item has been added.
			e.node.FindScript("Sabre").isEnabled = false;
		}

		IEnumerator ChatH1HutGreetings(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_pirate", Localization.GetMessage( "B3ChatPogo.HutGreetings.1" ));
			yield return chat.SpeakLeft ("face_shipboy", Localization.GetMessage( "B3ChatPogo.HutGreetings.2" ));
			yield return chat.SpeakRight("face_pirate", Localization.GetMessage( "B3ChatPogo.HutGreetings.3" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.HutGreetings.4" ));
			yield return chat.SpeakRight("face_pirate", Localization.GetMessage( "B3ChatPogo.HutGreetings.5" ));
			yield return chat.SpeakRight("face_pirate", Localization.GetMessage( "B3ChatPogo.HutGreetings.6" ));
			yield return chat.Close();
			yield return JoinCommon("Pirate",2, Localization.GetMessage( "B3ChatPogo.HutGreetings.7" ));
		}

		IEnumerator ChatH1PalmCut(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatPogo.PalmCut.1" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.PalmCut.2" ));
			yield return chat.Close();
		}

		IEnumerator ChatH1PlotCastaway(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatPogo.PlotCastaway.1" ));
			yield return chat.Close();

			// The sound is requested and then polled once per frame until the manager stops
			// loading, so it is ready before either PlaySound call.
			PPSound sound = PPSoundManager.current.RequestSound("map3_construct");
			while(PPSoundManager.current.isLoading) {
				yield return null;
			}

			// Logs are turned off and Raft on one second apart, each with the construct sound; the
			// sound is released only after the second plays.
			e.node.FindScript("Logs").isEnabled = false;
			PPSoundManager.current.PlaySound(sound);
			yield return new WaitForSeconds(1);
			e.node.FindScript("Raft").isEnabled = true;
			PPSoundManager.current.PlaySound(sound);
			yield return new WaitForSeconds(1);
			PPSoundManager.current.ReleaseSound(sound);
			sound = null;

			chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatPogo.PlotCastaway.2" ));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatPogo.PlotCastaway.3" ));
			yield return chat.SpeakLeft("face_pirate", Localization.GetMessage( "B3ChatPogo.PlotCastaway.4" ));
			yield return chat.Close();

			// The flag is set and this event turned off before the animation, so both changes are
			// in place before the screen load is triggered.
			Save.Current.Variables.Data["sea_drift"] = true;
			e.isEnabled = false;

			// Fade-out: t starts at 1 and drops by each frame's deltaTime, so it takes about one
			// second. The loop sets opacity before subtracting, so the last value it sets is still
			// above 0, which is why opacity is forced to 0 afterwards.
			PPSprite heroSprite = map.hero.GetComponent<PPSprite>();
			float t = 1;
			while (t > 0) {
				heroSprite.opacity = t;
				yield return null;
				t -= Time.deltaTime;
			}
			heroSprite.opacity = 0;
			yield return new WaitForSeconds(0.5f);

			Vector3 offset = new Vector3(200,50,0);
			Transform tr = raftSprite.transform;
			Vector3 start = tr.position;
			t = 0;
			bool load = false;
			// t grows by a quarter of deltaTime per frame, so the drift lasts about four seconds.
			// Position eases by easeInCirc toward start plus (200,50,0). Opacity stays 1 until t
			// reaches 0.66 and then falls linearly; at t = 0.83 it is 1 - 0.17/0.34 = 0.5. The
			// tilt maps PingPong into -1..1 degrees; at et = 0, PingPong(0.125, 0.25) = 0.125,
			// giving 2*(0.5 - 0.5) = 0.
			while (t < 1) {
				float et = Easings.easeInCirc(0, 1, t);
				raftSprite.opacity = 1 - Mathf.Clamp01((t - 0.66f)/0.34f);
				tr.position = start + et * offset;
				float rotation = 2*(Mathf.PingPong(et + 0.125f, 0.25f) / 0.25f - 0.5f);
				tr.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);
				yield return null;
				t += Time.deltaTime*0.25f;
				// Once t passes 0.75, about three seconds in, the load flag makes this block run a
				// single time. It swaps Raft for Sail and requests the global g_pogo screen, while
				// the loop keeps animating until t reaches 1.
				if (t > 0.75f && !load) {
					load = true;
					e.node.FindScript("Raft").isEnabled = false;
					e.node.FindEvent("Sail").isEnabled = true;
					map.LoadScreen(WorldMap.ConfigureLevel("global", "g_pogo"));
				}
			}

			// The last frame's opacity can be above 0 when the loop exits, so it is cleared here.
			raftSprite.opacity = 0;
		}


		IEnumerator ChatZZZ1ChestFirst(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.ChestFirst.1" ));
			yield return chat.Close();
		}

		IEnumerator ChatZZZ1GhostNearPalm(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakLeft("face_shipboy", Localization.GetMessage( "B3ChatPogo.GhostNearPalm.1" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.GhostNearPalm.2" ));
			yield return chat.SpeakRight("face_ghost", Localization.GetMessage( "B3ChatPogo.GhostNearPalm.3" ));
			yield return chat.SpeakLeft("face_hero_captain", Localization.GetMessage( "B3ChatPogo.GhostNearPalm.4" ));
			yield return chat.Close();
		}

		IEnumerator ChatZZZ1Zombie(NodeEvent e) {
			Chat chat = map.OpenChat();
			yield return chat.SpeakRight("face_zombie", Localization.GetMessage( "B3ChatPogo.Zombie.1" ));
			yield return chat.SpeakLeft ("face_hero_captain", Localization.GetMessage( "B3ChatPogo.Zombie.2" ));
			yield return chat.SpeakLeft ("face_pirate", Localization.GetMessage( "B3ChatPogo.Zombie.3" ));
			yield return chat.Close();
		}
	}
}
