/// <summary>
/// Factories of the common tutorial states.
/// </summary>
public static class BattleTutorial
{
	/// <summary>Skips other turns until stack reaches phase.</summary>
	public static BattleTutorialState SkipUntil(CreatureStack stack, BattleTutorialPhase phase = BattleTutorialPhase.SelectStart)
	{
		throw new System.NotImplementedException("tutorials");
	}

	/// <summary>Makes the current stack carry out cmd (on tile).</summary>
	public static BattleTutorialState Command(BattleTutorialCommand cmd, FieldTile tile = null)
	{
		throw new System.NotImplementedException("tutorials");
	}

	/// <summary>Waits until the user carries out cmd (on tile); other choices are cancelled.</summary>
	public static BattleTutorialState WaitForUser(BattleTutorialCommand cmd, FieldTile tile, bool onTile)
	{
		throw new System.NotImplementedException("tutorials");
	}

	/// <summary>Holds the game for a time.</summary>
	public static BattleTutorialState Wait(float seconds)
	{
		throw new System.NotImplementedException("tutorials");
	}

	/// <summary>Lets turns play until stack reaches phase.</summary>
	public static BattleTutorialState WaitUntil(CreatureStack stack, BattleTutorialPhase phase)
	{
		throw new System.NotImplementedException("tutorials");
	}
}

/// <summary>
/// One step of a tutorial script.
/// </summary>
public abstract class BattleTutorialState
{
	/// <summary>
	/// Returns true to hold the phase (poll again next frame); done means the script moves on.
	/// </summary>
	public abstract bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done);
}

public enum BattleTutorialPhase
{
	SelectStart,
	SelectEnd,
	SpecialPopupStart,
	SpecialPopupEnd,
}

public enum BattleTutorialCommand
{
	Move,
	Action,
	EndTurn,
	SelectSpecial,
}
