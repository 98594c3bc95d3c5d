using LitJson;

/// <summary>
/// A battle against one of the dungeon enemy sets.
/// </summary>
public class DungeonBattleEvent : BattleEvent
{
	/// <summary>
	/// Fills config with a battle against dungeon set dungeonIndex.
	/// </summary>
	public static void ConfigureDungeonBattle(int dungeonIndex, JObject config)
	{
		throw new System.NotImplementedException("world map");
	}
}
