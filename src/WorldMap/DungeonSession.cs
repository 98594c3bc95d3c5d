/// <summary>
/// The state of the last dungeon battle.
/// </summary>
public static class DungeonSession
{
	/// <summary>
	/// The enemy set used in the last dungeon battle.
	/// </summary>
	public static int setIndex;
}
