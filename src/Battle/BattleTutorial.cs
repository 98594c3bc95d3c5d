using UnityEngine;

/// <summary>
/// Factories of the common tutorial states.
/// </summary>
public static class BattleTutorial
{
	/// <summary>Skips other turns until stack reaches phase.</summary>
	public static BattleTutorialState SkipUntil(CreatureStack stack, BattleTutorialPhase phase = BattleTutorialPhase.SelectStart)
	{
		return new UntilState { stack = stack, phase = phase, skip = true };
	}

	/// <summary>Makes the current stack carry out cmd (on tile).</summary>
	public static BattleTutorialState Command(BattleTutorialCommand cmd, FieldTile tile = null)
	{
		return new CommandState { command = cmd, tile = tile };
	}

	/// <summary>Waits until the user carries out cmd (on tile); other choices are cancelled.</summary>
	public static BattleTutorialState WaitForUser(BattleTutorialCommand cmd, FieldTile tile, bool onTile)
	{
		return new UserState { command = cmd, tile = tile, onTile = onTile };
	}

	/// <summary>Holds the game for a time.</summary>
	public static BattleTutorialState Wait(float seconds)
	{
		return new WaitState { seconds = seconds };
	}

	/// <summary>Lets turns play until stack reaches phase.</summary>
	public static BattleTutorialState WaitUntil(CreatureStack stack, BattleTutorialPhase phase)
	{
		return new UntilState { stack = stack, phase = phase };
	}

	/// <summary>The scene's choice that carries out a command.</summary>
	private static BattleScenePlayerAction Choice(BattleTutorialCommand cmd)
	{
		switch (cmd)
		{
			case BattleTutorialCommand.Move: return BattleScenePlayerAction.Move;
			case BattleTutorialCommand.Action: return BattleScenePlayerAction.Action;
			case BattleTutorialCommand.EndTurn: return BattleScenePlayerAction.EndTurn;
			default: return BattleScenePlayerAction.Special;
		}
	}

	/// <summary>Done when stack reaches phase; until then the other phases are skipped when skip is set.</summary>
	private class UntilState : BattleTutorialState
	{
		public CreatureStack stack;
		public BattleTutorialPhase phase;
		public bool skip;

		public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
		{
			done = scene.currentStack == stack && phase == this.phase;
			if (!done && skip)
				scene.skipPhase = true;
			return false;
		}
	}

	/// <summary>Chooses at the stack's SelectStart; done when the choice passes SelectEnd.</summary>
	private class CommandState : BattleTutorialState
	{
		public BattleTutorialCommand command;
		public FieldTile tile;
		private bool _issued;

		public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
		{
			done = _issued && phase == BattleTutorialPhase.SelectEnd;
			if (phase == BattleTutorialPhase.SelectStart)
			{
				WaitingForPlayerActionState state = scene.actionState;
				if (command == BattleTutorialCommand.Move)
					state.Move(tile);
				else if (command == BattleTutorialCommand.Action)
					state.Act(tile);
				else if (command == BattleTutorialCommand.EndTurn)
					state.EndTurn();
				else
					state.SelectSpecial();
				_issued = true;
			}
			return false;
		}
	}

	/// <summary>
	/// Judges the choices made after a SelectStart it has seen: the command (on the tile) is done,
	/// anything else is cancelled.
	/// </summary>
	private class UserState : BattleTutorialState
	{
		public BattleTutorialCommand command;
		public FieldTile tile;
		public bool onTile;
		private bool _selecting;

		public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
		{
			done = false;
			if (phase == BattleTutorialPhase.SelectStart)
				_selecting = true;
			else if (phase == BattleTutorialPhase.SelectEnd && _selecting)
			{
				done = scene.playerAction == Choice(command) && (!onTile || scene.actionState.tile == tile);
				if (!done)
					scene.playerAction = BattleScenePlayerAction.None;
			}
			return false;
		}
	}

	/// <summary>Holds whatever phase comes for seconds from its first poll.</summary>
	private class WaitState : BattleTutorialState
	{
		public float seconds;
		private float _end = -1f;

		public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
		{
			if (_end < 0f)
				_end = Time.time + seconds;
			done = Time.time >= _end;
			return !done;
		}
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
