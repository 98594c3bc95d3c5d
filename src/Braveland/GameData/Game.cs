namespace Braveland.GameData
{
	public static class Game
	{
		/// <summary>
		/// True while a story save is running (set when a save is started or loaded).
		/// </summary>
		public static bool IsStoryMode { get; set; }
	}
}
