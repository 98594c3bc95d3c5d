/*
 * Turns game events into achievement reports, passing a progress fraction (count divided by
 * target) for partial progress and no fraction for completion. Story-mode counters live in the
 * current save's progress and are written with Save.Current.Store. Events tracked when the current
 * product id is 2 are counters or lists of distinct names in the achievements record's extra JSON.
 * Contract lists go into the current save's variables. RepairAchievements replays the spells known
 * in the first three save slots once per install.
 */
using Braveland.GameData;
using Braveland.Quests.Tasks;
using GameCenter;
using LitJson;
using PPTech;
using UnityEngine;

namespace Braveland {
  public static class AchievementHelper {
    /// <summary>
    /// Targets for the progress fractions; RandomEventsMin serves both the island count and the
    /// first treasure threshold.
    /// </summary>
    public const int ChestsToPick = 3;
    public const int SkillsToLearn = 2;
    public const int UnitsToInspire = 100;
    public const int FireArrowDamageToDeal = 1000;
    public const int BossesToKill = 7;
    public const int TricksToLearnMin = 6;
    public const int TricksToLearn = 10;
    public const int RandomEventsMin = 7;
    public const int RandomEvents = 21;
    public const int PirateVictoriesToArms = 150;
    public const int PirateDungeons = 3;
    public const int SeaRandomEvents = 25;
    public const int AssassinContracts = 4;

    public static void PickChest() {
      if (!Game.IsStoryMode) return;

      // The counter stops growing at 3, but the plain chest achievement is reported on every call.
      if (Save.Current.Progress.chestsPicked < ChestsToPick) {
        ++Save.Current.Progress.chestsPicked;
        Save.Current.Store();
      }

      AchievementManager.ReportAchievement("chest");
      if (Save.Current.Progress.chestsPicked < ChestsToPick) {
        // After two chests this reports 2 / 3, about 0.667.
        AchievementManager.ReportAchievement("chest_3",
                                             Save.Current.Progress.chestsPicked / (float)ChestsToPick);
      } else {
        AchievementManager.ReportAchievement("chest_3");
      }
    }

    public static void CheckVariables() {
      if (!Game.IsStoryMode) return;

      var number = 0;
      var variables = Save.Current.Variables.Data;
      // Counts the story ability flags that are set; with none set, skill_1 is skipped but skill_2
      // and skill_3 still get a progress of 0.
      for (var i = 0; i < Flags.StoryAbilities.Length; ++i) {
        if (variables.Bool(Flags.StoryAbilities[i])) {
          ++number;
        }
      }
      if (number > 0) {
        AchievementManager.ReportAchievement("skill_1");
      }
      if (number >= SkillsToLearn) {
        AchievementManager.ReportAchievement("skill_2");
      } else {
        AchievementManager.ReportAchievement("skill_2",
                                             number / (float)SkillsToLearn);
      }
      if (number >= Flags.StoryAbilities.Length) {
        AchievementManager.ReportAchievement("skill_3");
      } else {
        AchievementManager.ReportAchievement("skill_3",
                                             number / (float)Flags.StoryAbilities.Length);
      }
    }

    public static void UnitsInspired(int count) {
      if (!Game.IsStoryMode) return;
      if (count <= 0) return;

      // Counts are added only while below the target, so the total can overshoot; 95 plus 10 gives
      // 105, which reports as 1.
      if (Save.Current.Progress.unitsInspired < UnitsToInspire) {
        Save.Current.Progress.unitsInspired += count;
        Save.Current.Store();
      }

      AchievementManager.ReportAchievement("inspiration",
                                           (Save.Current.Progress.unitsInspired
                                            < UnitsToInspire)
                                           ? (Save.Current.Progress.unitsInspired /
                                              (float)UnitsToInspire)
                                           : 1);
    }

    public static void FireArrowDamage(int value) {
      if (!Game.IsStoryMode) return;
      if (value <= 0) return;

      // Same capped accumulation as UnitsInspired, against a target of 1000 damage.
      if (Save.Current.Progress.fireArrowDamageDealt < FireArrowDamageToDeal) {
        Save.Current.Progress.fireArrowDamageDealt += value;
        Save.Current.Store();
      }

      AchievementManager.ReportAchievement("fire_arrow",
                                           (Save.Current.Progress.fireArrowDamageDealt
                                            < FireArrowDamageToDeal)
                                           ? (Save.Current.Progress.fireArrowDamageDealt /
                                              (float)FireArrowDamageToDeal)
                                           : 1);
    }

    public static void WinBattle() {
      if (ProductsManager.CurrentProductId == 2) {
        // Int returns the stored count, and one is added before the value is written back, so the
        // first victory reports 1 / 150.
        var count = Achievements.Current.extra.Int("pirateVictories") + 1;
        Achievements.Current.extra["pirateVictories"] = count;

        if (count >= PirateVictoriesToArms) {
          AchievementManager.ReportAchievement("to_arms");
        } else if (count > 0) {
          AchievementManager.ReportAchievement("to_arms",
                                               count / (float)PirateVictoriesToArms);
        }
      }
    }

    public static void LearnSpell(Spell spell) {
      if (ProductsManager.CurrentProductId == 2) {
        var tricks = Achievements.Current.extra.EnsureArray("pirateTricks");
        // Only class names starting with "Pirate." that are not already listed count, so repeated
        // calls, including RepairSpellAchievements, do not add progress twice.
        if (!tricks.ContainsValue(spell.className) &&
            spell.className.StartsWith("Pirate.")) {
          tricks.Add(spell.className);
          AchievementManager.ReportAchievement("trick_1");

          // With 6 distinct tricks, trick_2 completes and trick_3 reports 6 / 10.
          if (tricks.Count >= TricksToLearnMin) {
            AchievementManager.ReportAchievement("trick_2");
          } else {
            AchievementManager.ReportAchievement("trick_2",
                                                 tricks.Count / (float)TricksToLearnMin);
          }
          if (tricks.Count >= TricksToLearn) {
            AchievementManager.ReportAchievement("trick_3");
          } else {
            AchievementManager.ReportAchievement("trick_3",
                                                 tricks.Count / (float)TricksToLearn);
          }

          Achievements.Current.Save();
        }
      }
    }

    public static void VisitIsland(string island) {
      if (ProductsManager.CurrentProductId == 2) {
        var islands = Achievements.Current.extra.EnsureArray("pirateIslands");
        // The island named "global" is never recorded, and the record is saved even when no island
        // was added.
        if (!islands.ContainsValue(island) &&
            island != "global") {
          islands.Add(island);

          if (islands.Count >= RandomEventsMin) {
            AchievementManager.ReportAchievement("traveler");
          } else {
            AchievementManager.ReportAchievement("traveler",
                                                 islands.Count / (float)RandomEventsMin);
          }
        }
        Achievements.Current.Save();
      }
    }

    public static void RepairAchievements() {
      RepairSpellAchievements();
    }

    public static void ShowEnding(string name) {
      // Adds each ending name once; nothing here saves the record.
      var endings = Achievements.Current.extra.EnsureArray("endings");
      if (!endings.ContainsValue(name)) {
        endings.Add(name);
      }
    }

    public static void EnterDungeon(int number) {
      if (ProductsManager.CurrentProductId == 2) {
        var dungeons = Achievements.Current.extra.EnsureArray("pirateDungeons");
        // Only dungeon numbers below 3 are recorded, each at most once, so reaching three distinct
        // numbers completes the achievement.
        if (number < PirateDungeons &&
            !dungeons.ContainsValue(number)) {
          dungeons.Add(number);

          if (dungeons.Count >= PirateDungeons) {
            AchievementManager.ReportAchievement("dungeon_crawler");
          } else if (dungeons.Count > 0) {
            AchievementManager.ReportAchievement("dungeon_crawler",
                                                 dungeons.Count / (float)PirateDungeons);
          }
          Achievements.Current.Save();
        }
      }
    }

    public static void BossDefeated(string achievementId) {
      if (ProductsManager.CurrentProductId == 2) {
        var bosses = Achievements.Current.extra.EnsureArray("pirateBosses");
        // Each boss id counts once toward bosses_dead, but its own achievement is reported on
        // every call.
        if (!bosses.ContainsValue(achievementId)) {
          bosses.Add(achievementId);

          if (bosses.Count >= BossesToKill) {
            AchievementManager.ReportAchievement("bosses_dead");
          } else if (bosses.Count > 0) {
            AchievementManager.ReportAchievement("bosses_dead",
                                                 bosses.Count / (float)BossesToKill);
          }
        }
        AchievementManager.ReportAchievement(achievementId);
        Achievements.Current.Save();
      }
    }

    public static void ReportSeaEvent() {
      if (ProductsManager.CurrentProductId == 2) {
        // Every call counts, with no deduplication, so 25 sea events complete sea_wolf.
        var count = Achievements.Current.extra.Int("pirateSeaRandomEvents") + 1;
        Achievements.Current.extra["pirateSeaRandomEvents"] = count;

        if (count >= SeaRandomEvents) {
          AchievementManager.ReportAchievement("sea_wolf");
        } else if (count > 0) {
          AchievementManager.ReportAchievement("sea_wolf",
                                               count / (float)SeaRandomEvents);
        }

        Achievements.Current.Save();
      }
    }

    public static void ReportRandomEvent(string @event, string node) {
      if (ProductsManager.CurrentProductId == 2) {
        // Events are keyed as node.event, so the same event at two nodes counts twice; 7 distinct
        // keys complete treasure_1, and 21 complete treasure_2.
        var name = node + "." + @event;
        var events = Achievements.Current.extra.EnsureArray("pirateRandomEvents");
        if (!events.ContainsValue(name)) {
          events.Add(name);

          if (events.Count >= RandomEventsMin) {
            AchievementManager.ReportAchievement("treasure_1");
          } else if (events.Count > 0) {
            AchievementManager.ReportAchievement("treasure_1",
                                                 events.Count / (float)RandomEventsMin);
          }

          if (events.Count >= RandomEvents) {
            AchievementManager.ReportAchievement("treasure_2");
          } else if (events.Count > 0) {
            AchievementManager.ReportAchievement("treasure_2",
                                                 events.Count / (float)RandomEvents);
          }

          Achievements.Current.Save();
        }
      }
    }

    public static bool ReportContractFulfilled(string @event, string node) {
      var finished = false;
      if (ProductsManager.CurrentProductId == 2) {
        var name = node + "." + @event;
        // Contracts are kept in the current save rather than the achievements record, so each save
        // counts separately.
        var events = Save.Current.Variables.Data.EnsureArray("contractsFulfilled");
        if (!events.ContainsValue(name)) {
          events.Add(name);

          // Returns true for each new contract once four are recorded, not only the fourth; a
          // repeated name returns false.
          if (events.Count >= AssassinContracts) {
            AchievementManager.ReportAchievement("mercenary");
            finished = true;
          }

          Save.Current.Store();
        }
      }
      return finished;
    }

    public static bool ReportContractRejected(string @event, string node) {
      var finished = false;
      if (ProductsManager.CurrentProductId == 2) {
        var name = node + "." + @event;
        var events = Save.Current.Variables.Data.EnsureArray("contractsRejected");
        if (!events.ContainsValue(name)) {
          events.Add(name);

          if (events.Count >= AssassinContracts) {
            AchievementManager.ReportAchievement("peacemaker");
            finished = true;
          }

          Save.Current.Store();
        }
      }
      return finished;
    }

    private static void RepairSpellAchievements() {
      // A PlayerPrefs flag limits this to one run per install, and the flag is set even when the
      // product check in LearnSpell skips every spell.
      if (PlayerPrefs.GetInt("RepairSpellAchievements", 0) != 0) return;

      // Scans slots 0 to 2, skipping any slot whose data, player or spell list is null.
      for (var i = 0; i < 3; ++i) {
        var data = Save.PeekSaveAtSlot(i);
        if (data != null &&
            data.Player != null &&
            data.Player.Spells != null) {
          for (var k = 0; k < data.Player.Spells.Length; ++k) {
            var spell = data.Player.Spells[k];
            // The spell reference is checked with Unity's object test before it is used.
            if (spell != null &&
                spell.Spell) {
              LearnSpell(spell.Spell);
            }
          }
        }
      }

      PlayerPrefs.SetInt("RepairSpellAchievements", 1);
    }
  }
}
