namespace Braveland.GameData
{
	/// <summary>
	/// A row of the level table: the experience that passes this level, and its leadership.
	/// </summary>
	public class LevelInfo
	{
		public int Experience;
		public int Leadership;

		public LevelInfo()
		{
		}

		public LevelInfo(int xpThreshold)
		{
			Experience = xpThreshold;
		}
	}

	public class DungeonInfo
	{
		public string Id;

		public DungeonInfo(string id)
		{
			Id = id;
		}
	}

	public class DifficultyInfo
	{
		public float multiplier;
	}
}
