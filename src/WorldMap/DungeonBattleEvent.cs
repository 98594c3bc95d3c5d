using LitJson;
using UnityEngine;

/// <summary>
/// A battle against one of the dungeon enemy sets.
/// </summary>
public class DungeonBattleEvent : BattleEvent
{
	/// <summary>
	/// The number of enemy sets of each dungeon.
	/// </summary>
	public const int SetCount = 3;

	/// <summary>
	/// Fills config with a battle against dungeon dungeonIndex: an enemy set other than the one
	/// last beaten there ("lastSetIndex"), which also becomes DungeonSession.setIndex.
	/// </summary>
	public static void ConfigureDungeonBattle(int dungeonIndex, JObject config)
	{
		int last = config.Int("lastSetIndex", -1);
		int set = Random.Range(0, last < 0 ? SetCount : SetCount - 1);
		if (last >= 0 && set >= last)
			set++;
		config["dungeon"] = dungeonIndex;
		config["setIndex"] = set;
		DungeonSession.setIndex = set;
	}
}
