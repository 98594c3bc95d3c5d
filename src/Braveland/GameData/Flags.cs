namespace Braveland.GameData
{
	public static class Flags
	{
		/// <summary>
		/// Story variables that grant an ability: the shipboy's special and the courage branch.
		/// </summary>
		public static readonly string[] StoryAbilities = new string[] {
			"ShipboySpecialEnabled",
			"enableCourageBranch",
		};
	}
}
