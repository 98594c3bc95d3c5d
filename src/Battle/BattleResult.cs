/// <summary>
/// What the battle gives or costs, filled when it ends. isConfigured tells the scene that a script
/// has already filled the values, so the defaults must not overwrite them.
/// </summary>
public static class BattleResult
{
	public static int xp;
	public static int goldPlus;
	public static int goldMinus;
	public static bool isConfigured;
}

/// <summary>
/// An extra reward found during the battle.
/// </summary>
public class BattleReward
{
	public int gold;
}
